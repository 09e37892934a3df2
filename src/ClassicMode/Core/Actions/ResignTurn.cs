/*
 * Gives up the current turn through the gateway. For each Unit the gateway emits, it clears the
 * pending game, resets another-chance uses and subtracts one life tagged as a classic-mode
 * resigned turn. Unlike ResignGame, the life is taken here with no lives-feature or turn check. A
 * failed gateway call skips all three side effects.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class ResignTurn
    {
        private readonly ClassicModeGateway classicModeGateway;
        private readonly SubstractCurrency substractCurrency;
        private readonly IObserver<Exception> errorPublisher;
        private readonly Action resetAnotherChanceUses;
        private readonly Action clearPendingGame;

        protected ResignTurn()
        {
        }

        public ResignTurn(ClassicModeGateway classicModeGateway, PendingGameRepository pendingGameRepository,
            AnotherChanceUsesRepository anotherChanceUsesRepository, SubstractCurrency substractCurrency,
            IObserver<Exception> errorPublisher)
        {
            this.classicModeGateway = classicModeGateway;
            this.substractCurrency = substractCurrency;
            this.errorPublisher = errorPublisher;
            clearPendingGame = pendingGameRepository.Clear;
            resetAnotherChanceUses = anotherChanceUsesRepository.Reset;
        }

        public virtual IObservable<Unit> Execute(long gameId)
        {
            // The gateway already returns a Unit stream, so no AsUnitObservable is needed before
            // PublishError.
            return classicModeGateway.ResignTurn(gameId)
                .Do(_ => clearPendingGame())
                .Do(_ => resetAnotherChanceUses())
                .Do(_ => substractCurrency
                    .Execute(Currency.Lives, 1, SubstractedAt.ClassicModeResignedTurn))
                .PublishError(errorPublisher);
        }
    }
}
