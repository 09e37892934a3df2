/*
 * Clears the stored pending guesses only while the duel anticheat toggle is enabled. Otherwise it
 * returns an observable that emits a single Unit and leaves the repository untouched.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Core.Actions.AntiCheat
{
    public class DeletePendingGuess
    {
        private readonly FeatureToggleService featureToggleService;
        private readonly PendingGuessesRepository pendingGuessesRepository;

        public DeletePendingGuess(FeatureToggleService featureToggleService,
            PendingGuessesRepository pendingGuessesRepository)
        {
            this.featureToggleService = featureToggleService;
            this.pendingGuessesRepository = pendingGuessesRepository;
        }

        public IObservable<Unit> Execute()
        {
            // The toggle is read when Execute is called, not when the returned observable is
            // subscribed to.
            return featureToggleService.IsEnabled("duel_battle_anticheat_questions")
                ? pendingGuessesRepository.Clean()
                : Observable.ReturnUnit();
        }
    }
}
