/*
 * Logs the player out through the gateway, sending push registration data, and once the gateway
 * emits it clears the local player details and then the progress presenter state.
 */
using System;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Progress.Presentation;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Actions
{
    public class Logout
    {
        private readonly AuthenticationGateway authenticationGateway;
        private readonly PlayerDetails playerDetails;
        private readonly PushNotifications pushNotifications;
        private readonly ProgressPresenterService progressPresenterService;

        /// <summary>
        /// Protected and empty, so dependencies stay null unless a subclass overrides Execute.
        /// </summary>
        protected Logout() {}

        public Logout(AuthenticationGateway authenticationGateway, PlayerDetails playerDetails, PushNotifications pushNotifications, ProgressPresenterService progressPresenterService)
        {
            this.authenticationGateway = authenticationGateway;
            this.playerDetails = playerDetails;
            this.pushNotifications = pushNotifications;
            this.progressPresenterService = progressPresenterService;
        }

        public virtual IObservable<Unit> Execute()
        {
            // Both resets run only when LogOut emits a value; on an error or an empty completion,
            // local state is kept.
            return authenticationGateway
                .LogOut(pushNotifications.GetRegistrationData())
                .Do(_ =>
                {
                    playerDetails.Reset();
                })
                .Do(_ => progressPresenterService.Reset());
        }
    }
}
