/*
 * Collects a mission's reward through the gateway. On success it credits the reward as crowns
 * under the missions concept and records a collect metric. Failures are passed to PublishError
 * with the shared error observer.
 */
using System;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.Missions.Core.Actions {
    public class ClaimReward {
         
        private readonly MissionsGateway missionsGateway;
        private readonly Metrics metrics;
        private readonly IObserver<Exception> errorPublisher;
        private readonly AddCurrency addCurrency;
        private readonly AddCrowns addCrowns;

        protected ClaimReward(){}

        public ClaimReward(MissionsGateway missionsGateway, AddCurrency addCurrency, AddCrowns addCrowns, FeatureChecker featureChecker, 
            Metrics metrics, IObserver<Exception> errorPublisher) {
            this.missionsGateway = missionsGateway;
            this.metrics = metrics;
            this.errorPublisher = errorPublisher;
            this.addCurrency = addCurrency;
            this.addCrowns = addCrowns;
        }

        /// <summary>
        /// Both side effects run per value the gateway emits, crowns before the metric, so a failed
        /// claim credits nothing and records nothing.
        /// </summary>
        public virtual IObservable<Unit> Execute(long missionId, int reward, int taskOrdinal, bool wonMission) =>
            missionsGateway.ClaimReward(missionId)
                .Do(_ => UpdateRewards(reward))
                .Do(_ => { 
                    metrics.MissionCollect(missionId, reward, taskOrdinal, wonMission);
                })
                .PublishError(errorPublisher);

        private void UpdateRewards(int reward) {
            // A reward of 50 adds 50 crowns tagged with the Missions concept.
            addCrowns.Execute(AddCrowns.Concept.Missions, reward);
        }
    }
}
