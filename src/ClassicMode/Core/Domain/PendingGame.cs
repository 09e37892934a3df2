/*
 * Holds a game id and the guesses recorded for it so far. AddGuess copies the list and returns a
 * new PendingGame, leaving the original unchanged. Serialize converts the id and each guess into a
 * persistible form.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Infrastructure;

namespace Garvotor.Fenix.ClassicMode.Core.Domain
{
    public class PendingGame
    {
        public PendingGame(long gameId)
        {
            GameId = gameId;
            Guesses = new List<PlayerGuess>();
        }

        /// <summary>
        /// Stores the given list itself, not a copy, so later changes by the caller show through
        /// Guesses.
        /// </summary>
        public PendingGame(long gameId, List<PlayerGuess> guesses)
        {
            GameId = gameId;
            Guesses = guesses;
        }

        public long GameId { get; private set; }
        public List<PlayerGuess> Guesses { get; private set; }

        public PendingGame AddGuess(PlayerGuess guess)
        {
            var newGuesses = new List<PlayerGuess>(Guesses);
            newGuesses.Add(guess);

            return new PendingGame(GameId, newGuesses);
        }

        public bool HasPendingGuesses()
        {
            return Guesses.Count > 0;
        }

        public PendingGamePersistible Serialize()
        {
            var guessesPersistible = Guesses.Select(guess => guess.Serialize()).ToList();

            return new PendingGamePersistible(GameId, guessesPersistible);
        }
    }
}
