/*
 * Records a pending guess for a battle question when the duel anticheat toggle is enabled. The
 * guess is built from the given game, mode, category and question plus the current battle-mode
 * language, and is stored through the repository. With the toggle off, it emits one Unit and
 * stores nothing.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Core.Actions.AntiCheat
{
    public class SavePendingGuess
    {
        private readonly FeatureToggleService featureToggleService;
        private readonly PendingGuessesRepository pendingGuessesRepository;
        private readonly GameLanguageService gameLanguageService;

        public SavePendingGuess(FeatureToggleService featureToggleService,
            PendingGuessesRepository pendingGuessesRepository, GameLanguageService gameLanguageService)
        {
            this.featureToggleService = featureToggleService;
            this.pendingGuessesRepository = pendingGuessesRepository;
            this.gameLanguageService = gameLanguageService;
        }

        public IObservable<Unit> Execute(long gameId, BattleMatchMode battleMatchMode, Category questionCategory,
            long questionId)
        {
            // The guess, including the language lookup, is built eagerly when Execute runs. Only
            // the repository Put waits for subscription, because SelectMany starts it from the
            // emitted guess.
            return featureToggleService.IsEnabled("duel_battle_anticheat_questions")
                ? Observable.Return(CreatePendingGuessWith(gameId, battleMatchMode, questionCategory, questionId))
                    .SelectMany(pendingGuess => { return pendingGuessesRepository.Put(pendingGuess); })
                : Observable.ReturnUnit();
        }

        private PendingGuess CreatePendingGuessWith(long gameId, BattleMatchMode battleMatchMode, Category questionCategory,
            long questionId)
        {
            return new PendingGuess(gameId, battleMatchMode, questionCategory, gameLanguageService.GetForBattleMode(), questionId);
        }
    }
}
