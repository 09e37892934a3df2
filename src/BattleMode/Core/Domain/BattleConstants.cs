/*
 * Shared battle timing values, given in seconds, and the string reasons that label why a battle
 * ended: time, chances or checkmate.
 */
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.BattleMode.Core.Domain
{
    public static class BattleConstants 
    {
        public const int SecondsToAbort = 5;
        public const int ExtraSecondsToMakeSureGameIsFinished = 2;

        public const string EndOfBattleTimeReason = "Time";
        public const string EndOfBattleChancesReason = "Chances";
        public const string EndOfBattleCheckmateReason = "Checkmate";
    }
}
