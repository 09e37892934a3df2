/*
 * The four power-ups: bomb, double guess, skip and extra time.
 */
namespace Garvotor.Fenix.PowerUps
{
	public enum PowerUp
	{
		Bomb,
		DoubleGuess,
		Skip,
		ExtraTime
	}
}
