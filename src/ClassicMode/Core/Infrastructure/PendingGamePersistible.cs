/*
 * Holds a pending game in JSON form, as its id and a list of stored guesses, and turns it back
 * into a domain PendingGame by converting each stored guess.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure
{
    public class PendingGamePersistible
    {
        [JsonProperty("gameId")] public long GameId { get; private set; }

        [JsonProperty("guesses")] public List<PlayerGuessPersistible> Guesses { get; private set; }

        protected PendingGamePersistible()
        {
        }

        /// <summary>
        /// The list is kept as passed in, not copied.
        /// </summary>
        public PendingGamePersistible(long gameId, List<PlayerGuessPersistible> guesses)
        {
            GameId = gameId;
            Guesses = guesses;
        }

        public PendingGame ToPendingGame()
        {
            // Converts each stored guess back to a PlayerGuess, keeping the list order.
            return new PendingGame(GameId, Guesses.Select(guess => guess.ToPlayerGuess()).ToList());
        }
    }
}
