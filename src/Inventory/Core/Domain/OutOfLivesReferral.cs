/*
 * Enumerates the nine referral sources that an out-of-lives case can be tagged with.
 */
namespace Garvotor.Fenix.Inventory.Core.Domain{

	public enum OutOfLivesReferral
	{
		ClassicMode,
		SuggestedFriends,
		SocialTab,
		Rematch,
		TakeTurn,
		AcceptGame,
		StreaksMode,
		BattleMode,
		RematchBattleMode
	}

}
