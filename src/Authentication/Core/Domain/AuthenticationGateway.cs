/*
 * Declares the account server calls: email registration and login, Facebook login, social account
 * checks, linking and unlinking, token refresh, logout, device registration and password reset.
 * Several calls take the push-notifications id as a Maybe, so they can run without one. Each call
 * except CurrentUserId returns an observable; CurrentUserId is synchronous and returns a Maybe.
 */
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Functional.Maybe;
using UniRx;
using Garvotor.Fenix.Authentication.Core.Actions;

namespace Garvotor.Fenix.Authentication.Core.Domain
{
	public interface AuthenticationGateway
	{
		IObservable<RegisteredUserDetail> RegisterEmailUser(string email,
			Maybe<string> pushNotificationsId);

		IObservable<LoginDetail> LogInWithEmail(string email, string password,
			Maybe<string> pushNotificationsId);

		/// <summary>
		/// Unlike the other calls, this one takes the push-notifications id as a plain string, so
		/// the caller must already have one.
		/// </summary>
		IObservable<Unit> RegisterDevice(string pushNotificationsId);

		IObservable<SocialLoginResult> DoSocialLogin(Maybe<string> email, string facebookUserId, string language, string facebookToken,
			Maybe<string> pushNotificationsId);

		IObservable<Unit> RefreshToken(string username, Maybe<string> pushNotificationsId);

		IObservable<Unit> LogOut(Maybe<string> pushNotificationsId);

		IObservable<Maybe<string>> CheckSocialAccount(string loginResultUserId, string facebook, string accessToken);

		IObservable<SocialLinkResult> SocialLink(SocialAccountLinkInfo socialInfo, Maybe<string> pushNotificationsId);

		IObservable<Unit> SocialUnlink();

		IObservable<ResetPasswordResult> ResetPassword(string email);
		Maybe<long> CurrentUserId();
	}
}
