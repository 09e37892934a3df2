/*
 * Asks the progress gateway to move the player to the next stage and returns the resulting
 * progress as an observable. Errors in that stream are passed through PublishError together with
 * the injected error observer.
 */
using System;
using Garvotor.Fenix.Progress.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.Progress.Core.Actions
{
    public class AdvanceStage
    {
        private readonly ProgressGateway progressGateway;
        private readonly IObserver<Exception> errorPublisher;

        protected AdvanceStage()
        {
        }

        public AdvanceStage(ProgressGateway progressGateway, IObserver<Exception> errorPublisher)
        {
            this.progressGateway = progressGateway;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<UserProgress> Execute()
        {
            return progressGateway.AdvanceStage()
                .PublishError(errorPublisher);
        }
    }
}
