/*
 * Keeps at most one pending guess in Unity PlayerPrefs, stored as the JSON of a
 * PendingGuessPersistible. Each method wraps its work in Observable.Defer, so PlayerPrefs is
 * touched only when someone subscribes, and again on every new subscription. Put overwrites the
 * stored guess, Find emits it or completes without a value, and Clean deletes it.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.Infraestructure.AntiCheat
{
    public class UnityPendingGuessRepository : PendingGuessesRepository
    {
        /// <summary>
        /// There is one fixed key, so a second Put replaces the first guess rather than adding to
        /// it.
        /// </summary>
        private const string Key = "pending_duel_battle_guesses";

        public IObservable<UniRx.Unit> Put(PendingGuess pendingGuess)
        {
            return Observable.Defer(() =>
            {
                try
                {
                    var persistible = PendingGuessPersistible.From(pendingGuess);
                    PlayerPrefs.SetString(Key, JsonConvert.SerializeObject(persistible));
                    return Observable.ReturnUnit();
                }
                catch (System.Exception)
                {
                    // Any failure while serializing or writing still completes normally, so a
                    // subscriber cannot tell whether the guess was saved.
                    return Observable.ReturnUnit();
                }
            });
        }

        public IObservable<PendingGuess> Find()
        {
            return Observable.Defer(() =>
            {
                try
                {
                    if (!PlayerPrefs.HasKey(Key))
                    {
                        // When nothing is stored, the stream completes without a value or an
                        // error, so subscribers must handle completion without any item.
                        return Observable.Empty<PendingGuess>();
                    }

                    var json = PlayerPrefs.GetString(Key);
                    return Observable.Return(JsonConvert.DeserializeObject<PendingGuessPersistible>(json).ToPendingGuess());
                }
                catch (System.Exception exception)
                {
                    // Unlike Put and Clean, a stored value that cannot be read reaches the
                    // subscriber as an error.
                    return Observable.Throw<PendingGuess>(exception);
                }
            });
        }

        public IObservable<UniRx.Unit> Clean()
        {
            return Observable.Defer(() =>
            {
                try
                {
                    PlayerPrefs.DeleteKey(Key);
                    return Observable.ReturnUnit();
                }
                catch (System.Exception)
                {
                    // As in Put, a failure during the delete still looks like success to the
                    // caller.
                    return Observable.ReturnUnit();
                }
            });
        }
    }
}
