/*
 * Rejects a game invitation by passing the game id to the gateway and returning its Unit stream
 * after routing it through PublishError with the injected error observer.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class RejectGameInvitation
    {
        private readonly IObserver<Exception> errorPublisher;
        private readonly ClassicModeGateway classicModeGateway;

        /// <summary>
        /// Leaves both fields null, so Execute throws a NullReferenceException unless a subclass
        /// overrides it.
        /// </summary>
        protected RejectGameInvitation()
        {
        }

        public RejectGameInvitation(ClassicModeGateway classicModeGateway, IObserver<Exception> errorPublisher)
        {
            this.classicModeGateway = classicModeGateway;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<Unit> Execute(long gameId)
        {
            return classicModeGateway.RejectGameInvitation(gameId)
                .PublishError(errorPublisher);
        }
    }
}
