/*
 * Resigns a game through the gateway, then clears local per-game state and may charge a life. When
 * the gateway emits the game summary, the Do steps run in order: reset another-chance uses, clear
 * the pending game, record the resignation metric, then subtract a life. Do only runs on emitted
 * values, so a failed gateway call leaves all local state untouched. The summary is then reduced
 * to Unit and passed through PublishError.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class ResignGame
    {
        private readonly Func<bool> isLivesEnabled;
        private readonly Metrics metrics;
        private readonly ClassicModeGateway classicModeGateway;
        private readonly IObserver<Exception> errorPublisher;
        private readonly SubstractCurrency substractCurrency;
        private readonly Action resetAnotherChanceUses;
        private readonly Action clearPendingGame;

        protected ResignGame()
        {
        }

        /// <summary>
        /// The feature check and the two repository calls are captured here as delegates, so later
        /// calls always go to the instances given at construction.
        /// </summary>
        public ResignGame(ClassicModeGateway classicModeGateway, PendingGameRepository pendingGameRepository,
            Metrics metrics,
            FeatureChecker featureChecker, SubstractCurrency substractCurrency,
            AnotherChanceUsesRepository anotherChanceUsesRepository, IObserver<Exception> errorPublisher)
        {
            this.classicModeGateway = classicModeGateway;
            this.metrics = metrics;
            this.substractCurrency = substractCurrency;
            this.errorPublisher = errorPublisher;
            isLivesEnabled = featureChecker.IsLivesEnabled;
            clearPendingGame = pendingGameRepository.Clear;
            resetAnotherChanceUses = anotherChanceUsesRepository.Reset;
        }

        public virtual IObservable<Unit> Execute(long gameId)
        {
            return classicModeGateway.ResignGame(gameId)
                .Do(_ => resetAnotherChanceUses())
                .Do(_ => clearPendingGame())
                .Do(_ => metrics.GameResigned())
                .Do(SubstractLife)
                .AsUnitObservable()
                .PublishError(errorPublisher);
        }

        /// <summary>
        /// Charges exactly one life, tagged as a classic-mode resigned game. It does so only when
        /// the lives feature is on and the summary shows the player's turn, so resigning during the
        /// opponent's turn costs nothing.
        /// </summary>
        private void SubstractLife(GameSummary gameSummary)
        {
            if (isLivesEnabled() && gameSummary.IsInMyTurn())
                substractCurrency.Execute(Currency.Lives, 1, SubstractedAt.ClassicModeResignedGame);
        }
    }
}
