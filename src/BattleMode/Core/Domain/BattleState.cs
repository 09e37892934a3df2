/*
 * Enums for a battle's lifecycle state, how its score is counted, whether it is a duel or a clan
 * match, and a team's result, including no result.
 */
namespace Garvotor.Fenix.BattleMode.Core.Domain
{
    public enum BattleState
    {
        WAITING_OPPONENTS,
        ACTIVE,
        FINISHED,
        EXPIRED
    }

    public enum BattleScoreMode
    {
        STREAK,
        BEST_STREAK
    }

    public enum BattleMatchMode
    {
        DUEL,
        CLAN
    }

    public enum TeamStatus
    {
        WIN,
        TIE,
        LOSE,
        NO_RESULT
    }

}
