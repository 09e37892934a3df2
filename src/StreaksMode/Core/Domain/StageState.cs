/*
 * Server answer to sent guesses: a status, an optional challenge, an optional new game and an
 * unlocked flag. SendGuesses stores Game when it is present. The three Is properties compare
 * against a single Status value, so at most one of them is true.
 */
using Functional.Maybe;

namespace Garvotor.Fenix.StreaksMode.Core.Domain
{
    public class StageState
    {
        public readonly StageStatus Status;
        public readonly Maybe<Challenge> Challenge;
        public readonly Maybe<Game> Game;
        public readonly bool StageUnlocked;

        public StageState(StageStatus status, Maybe<Challenge> challenge, Maybe<Game> game, bool stageUnlocked)
        {
            Status = status;
            Challenge = challenge;
            Game = game;
            StageUnlocked = stageUnlocked;
        }

        public bool IsInProgress => Status == StageStatus.InProgress;
        public bool IsWon => Status == StageStatus.Won;
        public bool IsLost => Status == StageStatus.Lost;
    }
}
