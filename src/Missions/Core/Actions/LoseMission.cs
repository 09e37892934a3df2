/*
 * Dismisses a mission through the gateway and, once the gateway emits, records a mission-lost
 * metric with the mission id and current task index. Errors go through PublishError to the shared
 * error observer.
 */
using System;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.Missions.Core.Actions {
    public class LoseMission {
         
        private readonly MissionsGateway missionsGateway;
        private readonly Metrics metrics;
        private readonly IObserver<Exception> errorPublisher;

        protected LoseMission(){}
        
        public LoseMission(MissionsGateway missionsGateway, Metrics metrics, IObserver<Exception> errorPublisher) {
            this.missionsGateway = missionsGateway;
            this.metrics = metrics;
            this.errorPublisher = errorPublisher;
        }
        
        public virtual IObservable<Unit> Execute(long missionId, int currentTaskIndex) =>
            missionsGateway.LoseMission(missionId)
                .Do(_ => {
                    // Runs only on an emitted value, so a failed dismissal records no metric.
                    metrics.MissionLost(missionId, currentTaskIndex);
                })
                .PublishError(errorPublisher);
    }
}
