/*
 * Asynchronous store for a pending guess: find it, put it, or clean it.
 */
using UniRx;

namespace Garvotor.Fenix.BattleMode.Core.Domain
{
	public interface PendingGuessesRepository
	{
		IObservable<PendingGuess> Find();
		IObservable<Unit> Clean();
		IObservable<Unit> Put(PendingGuess pendingGuess);
	}
}
