/*
 * Links an already-checked social account to the current player on the server, sending the push
 * registration data with the request. On success it saves the player's id, email and a
 * Facebook-based profile, records a link metric for the given location, and clears the friend
 * cache. It then holds the result for 3.5 seconds before emitting Unit. Errors pass through
 * PublishError with the injected observer.
 */
using System;
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;

using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Actions
{
    public class LinkSocialAccount
    {
        private readonly AuthenticationGateway authenticationGateway;
        private readonly PlayerDetails playerDetails;
        private readonly PushNotifications pushNotifications;
        private readonly FriendService friendService;
        private readonly Metrics metrics;
        private readonly IObserver<Exception> errorPublisher;

        protected LinkSocialAccount() { }

        public LinkSocialAccount(AuthenticationGateway authenticationGateway, PlayerDetails playerDetails, PushNotifications pushNotifications, FriendService friendService, Metrics metrics, IObserver<Exception> errorPublisher)
        {
            this.authenticationGateway = authenticationGateway;
            this.playerDetails = playerDetails;
            this.pushNotifications = pushNotifications;
            this.friendService = friendService;
            this.metrics = metrics;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<Unit> Execute(SocialAccountLinkInfo socialInfo, Metrics.LinkSocialAccountLocation location)
        {
            // GetRegistrationData is an argument, so it runs as soon as Execute is called. The
            // link request and the steps after it run only on subscription.
            return authenticationGateway.SocialLink(socialInfo, pushNotifications.GetRegistrationData())
                                        .Do(result =>
                                        {
                                            // The profile combines the server's id and username
                                            // with the social id and full name from socialInfo.
                                            // Save runs before the metric, so if Save throws, the
                                            // metric is not recorded and the cache is not cleared.
                                            playerDetails.Save(result.Id, result.Email, UserProfile.FromFacebook(result.Id, result.Username, 0, socialInfo.SocialId, socialInfo.FullName, true, true));
                                            metrics.LinkSocialAccount(location);
                                        })
                                        .Do(_ =>
                                        {
											// This must be cleared since the name of the current user may change
											friendService.ClearCache();
                                        })
                                        .Delay(TimeSpan.FromSeconds(3.5)) 
                                        // This delay is needed for a proper server updated from the needed information of the user.
                                        .PublishError(errorPublisher)
                                        .AsUnitObservable();
        }
    }
}
