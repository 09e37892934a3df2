/*
 * Lists the seven currency kinds, from Gold and Lives to Crowns, that minishop trades take as
 * input.
 */
namespace Garvotor.Fenix.Inventory.Core.Domain{

	public enum Currency
	{
		Gold,
		Lives,
		Bombs,
		Skips,
		DoubleGuesses,
		ExtraTimes,
		Crowns
	}

}
