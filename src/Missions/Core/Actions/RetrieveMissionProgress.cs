/*
 * Fetches the current mission progress only while missions are enabled; otherwise it yields one
 * empty Maybe without contacting the gateway.
 */
using System;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Missions.Core.Actions {
    public class RetrieveMissionProgress {
         
        private readonly MissionsGateway missionsGateway;
        private readonly FeatureChecker featureChecker;
        private readonly IObserver<Exception> errorPublisher;

        protected RetrieveMissionProgress(){}

        public RetrieveMissionProgress(MissionsGateway missionsGateway, IObserver<Exception> errorPublisher, FeatureChecker featureChecker) {
            this.missionsGateway = missionsGateway;
            this.errorPublisher = errorPublisher;
            this.featureChecker = featureChecker;
        }

        public virtual IObservable<Maybe<MissionProgress>> Execute() {
            
            // The feature check runs when Execute is called, not at subscription, and only the
            // gateway branch routes errors to the error observer.
            return featureChecker.IsMissionEnabled()
                ? missionsGateway.RetrieveProgress().PublishError(errorPublisher)
                : Observable.Return(Maybe<MissionProgress>.Nothing);
        }

    }
}
