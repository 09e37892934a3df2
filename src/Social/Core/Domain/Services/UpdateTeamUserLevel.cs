/*
 * Pushes the player's current level to the social teams gateway. Execute fetches user progress and
 * passes its level to LevelUp for each progress value emitted. It then hands any error to
 * errorPublisher through PublishError and reduces the results to Unit values, so callers only
 * learn that the update finished.
 */
using System;
using Garvotor.Fenix.Progress.Core.Actions;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.Social.Core.Domain.Services
{
    public class UpdateTeamUserLevel
    {
        private readonly SocialTeamsGateway socialTeamsModuleGateway;
        private readonly RetrieveUserProgress retrieveUserProgress;
        private readonly IObserver<Exception> errorPublisher;
        
        protected UpdateTeamUserLevel()
        {
        }

        public UpdateTeamUserLevel(SocialTeamsGateway socialTeamsModuleGateway, RetrieveUserProgress retrieveUserProgress, IObserver<Exception> errorPublisher)
        {
            this.socialTeamsModuleGateway = socialTeamsModuleGateway;
            this.retrieveUserProgress = retrieveUserProgress;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<Unit> Execute()
        {
            return retrieveUserProgress
                .Execute()
                .SelectMany(userProgress => socialTeamsModuleGateway.LevelUp(userProgress.GetLevel()))
                .PublishError(errorPublisher)
                .AsUnitObservable();
        }
    }
}
