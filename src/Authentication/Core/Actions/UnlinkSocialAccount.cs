/*
 * Unlinks the player's social account through the gateway, then clears the friend cache, saves the
 * player again with a profile that keeps only the id and display name, and records an unlink
 * metric.
 */
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using System;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Actions
{
    public class UnlinkSocialAccount
    {
        private readonly AuthenticationGateway authenticationGateway;
        private readonly PlayerDetails playerDetails;
        private readonly FriendService friendService;
        private readonly Metrics metrics;

        public UnlinkSocialAccount()
        {
        }

        public UnlinkSocialAccount(AuthenticationGateway authenticationGateway, PlayerDetails playerDetails, FriendService friendService, Metrics metrics)
        {
            this.authenticationGateway = authenticationGateway;
            this.playerDetails = playerDetails;
            this.friendService = friendService;
            this.metrics = metrics;
        }

        public virtual IObservable<Unit> Execute()
        {
            // Built when Execute is called, from the stored id and profile, so both must be
            // present; the later Save uses this snapshot rather than re-reading the profile.
            var unlinkedProfile = UserProfile.NotFromFacebook(playerDetails.GetId().Value,
                playerDetails.GetProfile().Value.DisplayName);

            // The three side effects run only after SocialUnlink emits, so a failed unlink leaves
            // the local data untouched.
            return authenticationGateway.SocialUnlink()
                .Do(_ =>
                {
                    friendService.ClearCache();
                    playerDetails.Save(playerDetails.GetId().Value, playerDetails.GetEmail(), unlinkedProfile);
                    metrics.SocialUnlink();
                });
        }
    }
}
