/*
 * Fetches the player's progress from the gateway and reports the player's level to metrics for
 * each progress the stream emits. The stream is then passed through PublishError with the injected
 * error observer.
 */
using System;
using Garvotor.Fenix.Progress.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.Progress.Core.Actions
{
    public class RetrieveUserProgress
    {
        private readonly ProgressGateway progressGateway;
        private readonly IObserver<Exception> errorPublisher;
        private readonly Metrics metrics;

        protected RetrieveUserProgress()
        {
        }

        public RetrieveUserProgress(ProgressGateway progressGateway, IObserver<Exception> errorPublisher,
            Metrics metrics)
        {
            this.progressGateway = progressGateway;
            this.errorPublisher = errorPublisher;
            this.metrics = metrics;
        }

        public virtual IObservable<UserProgress> Execute()
        {
            // Do runs TrackProgress as a side effect before PublishError is applied, and leaves
            // each emitted value unchanged for the subscriber.
            return progressGateway.RetrieveProgress()
                .Do(TrackProgress)
                .PublishError(errorPublisher);
        }

        /// <summary>
        /// Only the level is reported; points and stage are not tracked.
        /// </summary>
        private void TrackProgress(UserProgress progress)
        {
            metrics.ProgressBalance(progress.GetLevel());
        }
    }
}
