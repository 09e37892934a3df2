/*
 * Starts a duel battle in the player's battle-mode language. For each game the gateway returns, it
 * stores the game, takes one life if lives are enabled and records a metric, in that order. It
 * then tops up the question cache and hands the same battle to the subscriber.
 */
using System;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Core.Domain.Services;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Core.Actions {
    public class StartBattle {
        private readonly BattleGateway gateway;
        private readonly BattleRepository battleRepository;
        private readonly IObserver<Exception> errorReporter;
        private readonly QuestionService questionService;
        private readonly SubstractCurrency substractCurrency;
        private readonly GameLanguageService languageService;
        /// <summary>
        /// Kept as a delegate, so the lives flag is read at each battle start rather than once at
        /// construction.
        /// </summary>
        private readonly Func<bool> isLivesEnabled;
        private readonly Metrics metrics;

        /// <summary>
        /// Leaves every field null, so only a subclass that overrides Execute can use an instance
        /// built this way.
        /// </summary>
        protected StartBattle() {
        }

        public StartBattle(BattleGateway gateway, BattleRepository battleRepository, IObserver<Exception> errorReporter, QuestionService questionService,
            SubstractCurrency substractCurrency, FeatureChecker featureChecker, GameLanguageService languageService, Metrics metrics) {
            this.gateway = gateway;
            this.battleRepository = battleRepository;
            this.errorReporter = errorReporter;
            this.questionService = questionService;
            this.substractCurrency = substractCurrency;
            this.languageService = languageService;
            this.metrics = metrics;
            this.isLivesEnabled = featureChecker.IsLivesEnabled;
        }

        public virtual IObservable<BattleGame> Execute() {
            var language = languageService.GetForBattleMode();
            // The same language goes to StartGame and to the question refresh. The SelectMany
            // result selector drops the refresh's Unit and re-emits the battle. If the refresh
            // fails, the battle is already stored and the life already taken.
            return gateway.StartGame(language, BattleMatchMode.DUEL.ToString())
                .Do(battleRepository.Put)
                .Do(_ => SubstractLife())
                .Do(_ => metrics.BattleGameStarted())
                .SelectMany(_ => questionService.Refresh(language), (battle, _) => battle)
                .PublishError(errorReporter);
        }

        private void SubstractLife() {
            if (isLivesEnabled()) {
                substractCurrency.Execute(Currency.Lives, 1, SubstractedAt.BattleModeCreateBattle);
            }
        }
    }
}
