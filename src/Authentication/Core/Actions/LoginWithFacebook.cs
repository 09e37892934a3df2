/*
 * Runs the social sign-in flow. FacebookGateway.LogIn supplies credentials, and a cancelled result
 * short-circuits to a Cancelled result with no API call. Otherwise the credentials and push
 * registration data go to the API's social login, the returned account is stored locally through
 * AuthenticationService.Login, a link metric is recorded, and a Success result carrying IsNewUser
 * is emitted. The friend cache is cleared after every result, cancelled ones included. Errors are
 * routed through EntryPointObservableEx.PublishError with errorPublisher.
 */
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Authentication.Core.Service;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using System;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Actions
{
    public class LoginWithFacebook
    {
        /// <summary>
        /// Cancelled is produced when FacebookGateway.LogIn reports cancelled, before any API call
        /// is made.
        /// </summary>
        public enum Result
        {
            Success,
            Cancelled
        }

        private readonly AuthenticationGateway authenticationGateway;
        private readonly FacebookGateway facebookGateway;
        private readonly PushNotifications pushNotifications;
        private readonly Metrics metrics;
        private readonly FriendService friendService;
        private readonly IObserver<Exception> errorPublisher;
        private readonly AuthenticationService authenticationService;

        /// <summary>
        /// Protected and empty, so dependencies stay null unless a subclass overrides Execute.
        /// </summary>
        protected LoginWithFacebook()
        {
        }

        public LoginWithFacebook(AuthenticationGateway authenticationGateway, FacebookGateway facebookGateway, PushNotifications pushNotifications, Metrics metrics, FriendService friendService, AuthenticationService authenticationService, IObserver<Exception> errorPublisher)
        {
            this.authenticationGateway = authenticationGateway;
            this.facebookGateway = facebookGateway;
            this.pushNotifications = pushNotifications;
            this.metrics = metrics;
            this.friendService = friendService;
            this.errorPublisher = errorPublisher;
            this.authenticationService = authenticationService;
        }

        public virtual IObservable<LoginWithFacebookResult> Execute()
        {
            return EntryPointObservableEx.PublishError(
                    facebookGateway
                        .LogIn()
                        .SelectMany((result) => LoginToApiWithFacebookCredentials(result))
                        .Do(_ => friendService.ClearCache()),
                    errorPublisher);
        }

        private IObservable<LoginWithFacebookResult> LoginToApiWithFacebookCredentials(FacebookLoginResult facebookLoginResult)
        {
            // A cancelled provider login stops here, so DoSocialLogin, the local login and the
            // metric are all skipped, and IsNewUser stays false.
            if (facebookLoginResult.cancelled)
            {
                return Observable.Return(new LoginWithFacebookResult(Result.Cancelled));
            }

            return EntryPointObservableEx.PublishError(
                authenticationGateway
                    .DoSocialLogin(facebookLoginResult.email, facebookLoginResult.userId, facebookLoginResult.language, facebookLoginResult.accessToken, pushNotifications.GetRegistrationData())
                    .SelectMany(socialLoginResult => HandleSuccessfullLogin(facebookLoginResult, socialLoginResult))
                    .Select(socialLoginResult => new LoginWithFacebookResult((facebookLoginResult.cancelled ? Result.Cancelled : Result.Success), socialLoginResult.IsNewUser)),
                errorPublisher);
        }

        /// <summary>
        /// Logs in locally after the social login, so Execute's result waits for the local login
        /// and sees its errors.
        /// </summary>
        private IObservable<SocialLoginResult> HandleSuccessfullLogin(FacebookLoginResult facebookLoginResult, SocialLoginResult socialLoginResult)
        {
            if (facebookLoginResult.cancelled)
            {
                return Observable.Return(socialLoginResult);
            }

            // The profile combines the API account id and username with the provider's user id and
            // full name; the numeric and boolean arguments are passed as fixed values.
            UserProfile profile = UserProfile.FromFacebook(
                socialLoginResult.Id,
                socialLoginResult.Username,
                0,
                facebookLoginResult.userId,
                facebookLoginResult.fullName,
                true, true);

            // The metric is recorded only after the local login emits, and the original
            // SocialLoginResult is passed on so the caller can still read IsNewUser.
            return authenticationService.Login(socialLoginResult.Id, socialLoginResult.Email, profile, socialLoginResult.IsNewUser)
                .Do(_ => metrics.LinkSocialAccount(Metrics.LinkSocialAccountLocation.Landing))
                .Select(_ => socialLoginResult);
        }
    }
}
