/*
 * Roulette results: six categories plus a Crown slot.
 */
namespace Garvotor.Fenix.ClassicMode.Presentation
{
	public enum RouletteSlot
	{
		History,
		Geography,
		Arts,
		Sports,
		Entertainment,
		Science,
		Crown
	}
}
