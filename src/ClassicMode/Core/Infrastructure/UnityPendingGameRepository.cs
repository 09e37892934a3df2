/*
 * Keeps at most one pending game in Unity PlayerPrefs, stored as JSON under a single fixed key.
 * Start replaces whatever was stored with a fresh game. AddPlayerGuess reads the stored game,
 * appends the guess and writes it back. Find reports Nothing when the key is absent, and Clear
 * deletes the key.
 */
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Functional.Maybe;
using Newtonsoft.Json;
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure
{
    public class UnityPendingGameRepository : PendingGameRepository
    {
        private const string PendingGameKey = "PendingGame";

        public UnityPendingGameRepository()
        {
        }

        public Maybe<PendingGame> Find()
        {
            // A missing key maps to Nothing without reading anything; a present key is read and
            // deserialized by GetPendingGame.
            return !PlayerPrefs.HasKey(PendingGameKey)
                ? Maybe<PendingGame>.Nothing
                : GetPendingGame().ToMaybe();
        }

        private PendingGame GetPendingGame()
        {
            var serializedPendingGame = PlayerPrefs.GetString(PendingGameKey);
            // The stored JSON is read into the persistible form and then converted back to the
            // domain game.
            var persistedPendingGame = JsonConvert.DeserializeObject<PendingGamePersistible>(serializedPendingGame);
            return persistedPendingGame.ToPendingGame();
        }

        public void Start(long gameId)
        {
            // Clearing first means a new game always replaces an earlier pending game rather than
            // merging with it.
            Clear();
            var pendingGame = new PendingGame(gameId);
            PlayerPrefs.SetString(PendingGameKey, SerializePendingGame(pendingGame));
        }

        public void AddPlayerGuess(PlayerGuess guess)
        {
            // When no pending game is stored, Find yields Nothing and the guess is dropped without
            // writing anything.
            Find().Do(pendingGame =>
            {
                var updatedPendingGame = pendingGame.AddGuess(guess);
                PlayerPrefs.SetString(PendingGameKey, SerializePendingGame(updatedPendingGame));
            });
        }

        public void Clear()
        {
            PlayerPrefs.DeleteKey(PendingGameKey);
        }

        private static string SerializePendingGame(PendingGame pendingGame)
        {
            return JsonConvert.SerializeObject((object) pendingGame.Serialize());
        }
    }
}
