/*
 * The three game modes, written in upper case: CLASSIC, STREAKS and BATTLE.
 */
namespace Garvotor.Fenix.Shared.Core{
	
	public enum GameMode
	{
		CLASSIC,
		STREAKS,
		BATTLE
	}
}
