/*
 * Referral sources for the minishop, one for each of the classic, streaks and battle modes.
 */
namespace Garvotor.Fenix.Minishop.Core.Domain{

	public enum MinishopReferral
	{
		ClassicMode,
		StreaksMode,
		BattleMode
	}

}
