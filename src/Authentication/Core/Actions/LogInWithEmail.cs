/*
 * Logs a user in by email: the gateway call sends the email, the password and the push
 * registration data, then the returned LoginDetail becomes a non-social UserProfile that is handed
 * to AuthenticationService.Login. The friend cache is cleared after that local login emits. Errors
 * from either step reach the subscriber directly, with no error publisher involved.
 */
using System;
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Authentication.Core.Service;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Actions
{
    public class LogInWithEmail
    {
        private readonly AuthenticationGateway authenticationGateway;
        private readonly PushNotifications pushNotifications;
        private readonly FriendService friendService;
        private readonly AuthenticationService authenticationService;

        /// <summary>
        /// Leaves every dependency null, so an instance made this way is usable only through a
        /// subclass that overrides Execute.
        /// </summary>
        public LogInWithEmail()
        {
        }

        public LogInWithEmail(AuthenticationGateway authenticationGateway, PushNotifications pushNotifications, FriendService friendService, AuthenticationService authenticationService)
        {
            this.authenticationGateway = authenticationGateway;
            this.pushNotifications = pushNotifications;
            this.friendService = friendService;
            this.authenticationService = authenticationService;
        }

        public virtual IObservable<Unit> Execute(string email, string password = "")
        {
            // ClearCache runs once per value the local login emits, so it is skipped when either
            // the gateway login or the local login fails.
            return authenticationGateway.LogInWithEmail(email, password, pushNotifications.GetRegistrationData())
                    .SelectMany(loginDetail => HandleSuccessfulLogin(email, loginDetail))
                    .Do(_ => friendService.ClearCache());
        }

        private IObservable<Unit> HandleSuccessfulLogin(string email, LoginDetail loginDetail)
        {
            UserProfile profile = UserProfile.NotFromFacebook(loginDetail.Id, loginDetail.Username, 0);
            return authenticationService.Login(loginDetail.Id, email, profile, loginDetail.IsNewUser);
        }
    }
}
