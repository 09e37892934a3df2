/*
 * Talks to the missions HTTP API. Each call builds a URL from the user base URL, the fixed
 * /missions/v2/ path and a suffix, then sends a GET or POST and applies RethrowInvalidSession.
 * Progress is parsed into a Maybe<MissionProgress>, while the three mission commands drop the
 * response and emit Unit.
 */
using System;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Missions.Infrastructure.Response;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Missions.Infrastructure
{
    public class HttpMissionGateway : MissionsGateway
    {
        private readonly UrlResolver resolver;
        private readonly HttpGateway httpGateway;
        private readonly FeatureChecker featureChecker;

        protected HttpMissionGateway() {
        }
        
        public HttpMissionGateway(UrlResolver resolver, HttpGateway httpGateway, FeatureChecker featureChecker) {
            this.resolver = resolver;
            this.httpGateway = httpGateway;
            this.featureChecker = featureChecker;
        }
        
        public IObservable<Maybe<MissionProgress>> RetrieveProgress() {
            var url = resolver.UserBaseUrl() + MissionPath() + "progress";
            return httpGateway.Get(url)
                .SelectMany(response => response.ResponseCode == 204 ? Observable.Return(Maybe<MissionProgress>.Nothing) : 
                    Observable.Return(response).Select(r =>  MissionProgressResponse.Deserialize(r.Body))
                        .Select(missionProgressResponse => missionProgressResponse.ToMissionsProgress())).RethrowInvalidSession();
        }

        public IObservable<Unit> StartMission(long missionId) {
            // For mission 42 this ends in /missions/v2/42; dismiss and collect append /dismiss and
            // /collect to the same path.
            var url = resolver.UserBaseUrl() + MissionPath() + missionId;
            return httpGateway.Post(url).AsUnitObservable().RethrowInvalidSession();
        }

        public IObservable<Unit> LoseMission(long missionId) {
            var url = resolver.UserBaseUrl() + MissionPath() + missionId + "/dismiss";
            return httpGateway.Post(url).AsUnitObservable().RethrowInvalidSession();
        }

        public IObservable<Unit> ClaimReward(long missionId) {
            var url = resolver.UserBaseUrl() + MissionPath() + missionId + "/collect";
            return httpGateway.Post(url).AsUnitObservable().RethrowInvalidSession();
        }
        
        private string MissionPath() {
            return "/missions/v2/";
        }
    }
}
