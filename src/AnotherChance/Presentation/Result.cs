/*
 * The two outcomes, Used or Dismissed, reported by the another-chance presentation.
 */
namespace Garvotor.Fenix.AnotherChance.Presentation
{
	public enum Result
	{
		Used,
		Dismissed
	}
}
