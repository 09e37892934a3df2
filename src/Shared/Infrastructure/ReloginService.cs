/*
 * Refreshes the session token and lets concurrent callers share one refresh. The refresh
 * observable is a deferred, shared call to the gateway, so every subscriber that joins while it
 * runs waits on the same request. When that request ends, by completion or by error, the field is
 * rebuilt so the next caller starts a new refresh.
 */
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Notifications.Core;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    public class ReloginService
    {
        private readonly PlayerDetails playerDetails;
        private readonly PushNotifications pushNotifications;
        private readonly AuthenticationGateway authenticationGateway;
        /// <summary>
        /// Replaced by SetRefreshObservable after every refresh ends.
        /// </summary>
        private IObservable<Unit> refreshToken;

        protected ReloginService() { }

        public ReloginService(
            PlayerDetails playerDetails, 
            PushNotifications pushNotifications, 
            AuthenticationGateway authenticationGateway)
        {
            this.playerDetails = playerDetails;
            this.pushNotifications = pushNotifications;
            this.authenticationGateway = authenticationGateway;
            SetRefreshObservable();
        }

        public IObservable<Unit> RefreshToken()
        {
            return refreshToken;
        }

        private IObservable<Unit> Excecute()
        {
            var registrationData = pushNotifications.GetRegistrationData();
            const string initialUsername = "";
            // If no profile is stored, the refresh is sent with the constant fallback username.
            var username = playerDetails.GetProfile()
                .Select(profile => profile.CleanUsername)
                .OrElse(initialUsername);

            // Finally runs after success or error, so a failed refresh does not block later
            // attempts.
            return authenticationGateway.RefreshToken(username, registrationData)
                .Finally(SetRefreshObservable);
        }

        private void SetRefreshObservable()
        {
            refreshToken = Observable.Defer(Excecute).Share();
        }
    }
}
