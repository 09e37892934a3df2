/*
 * Starts a mission through the gateway and, after the gateway emits, records a mission-start
 * metric for that id. Errors are handed to PublishError with the shared error observer.
 */
using System;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.Missions.Core.Actions {
    public class StartMission {
         
        private readonly MissionsGateway missionsGateway;
        private readonly Metrics metrics;
        private readonly IObserver<Exception> errorPublisher;

        protected StartMission(){}
        
        public StartMission(MissionsGateway missionsGateway, Metrics metrics, IObserver<Exception> errorPublisher) {
            this.missionsGateway = missionsGateway;
            this.metrics = metrics;
            this.errorPublisher = errorPublisher;
        }
        
        public virtual IObservable<Unit> Execute(long missionId) =>
            missionsGateway.StartMission(missionId)
                .Do(_ => {
                    // Recorded only on success, since Do runs on emitted values and not on errors.
                    metrics.MissionStart(missionId);
                })
                .PublishError(errorPublisher);
    }
}
