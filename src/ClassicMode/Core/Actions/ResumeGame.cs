/*
 * Loads a game in the player's turn from the gateway by id. Execute passes the result through
 * PublishError with the injected observer. ExecuteWithoutPublishError returns the raw gateway
 * stream, so the caller must handle any failure itself.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class ResumeGame
    {
        private readonly IObserver<Exception> errorPublisher;
        private readonly ClassicModeGateway classicModeGateway;

        protected ResumeGame()
        {
        }

        public ResumeGame(ClassicModeGateway classicModeGateway, IObserver<Exception> errorPublisher)
        {
            this.classicModeGateway = classicModeGateway;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<GameInMyTurn> Execute(long gameId)
        {
            return classicModeGateway.GetGameInMyTurn(gameId)
                .PublishError(errorPublisher);
        }

        /// <summary>
        /// Same gateway call as Execute, without PublishError.
        /// </summary>
        public virtual IObservable<GameInMyTurn> ExecuteWithoutPublishError(long gameId)
        {
            return classicModeGateway.GetGameInMyTurn(gameId);
        }
    }
}
