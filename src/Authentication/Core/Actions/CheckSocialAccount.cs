/*
 * Logs the player in through the Facebook gateway, then asks the authentication gateway whether
 * that social account is already known. It emits a SocialAccountLinkInfo pairing the server's
 * answer with the login's user id, access token and full name. The chained stream is passed
 * through PublishError with the injected error observer, so a failure in either step goes there.
 */
using System;
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Actions
{
	public class CheckSocialAccount
	{
		private readonly FacebookGateway facebookGateway;
		private readonly AuthenticationGateway authenticationGateway;
		private readonly IObserver<Exception> errorPublisher;

		protected CheckSocialAccount() { }

		public CheckSocialAccount(FacebookGateway facebookGateway, AuthenticationGateway authenticationGateway, IObserver<Exception> errorPublisher)
		{
			this.facebookGateway = facebookGateway;
			this.authenticationGateway = authenticationGateway;
			this.errorPublisher = errorPublisher;
		}

		public virtual IObservable<SocialAccountLinkInfo> Execute()
		{
			// SelectMany starts one server check per login result, and only after that result
			// arrives.
			return facebookGateway.LogIn().SelectMany(result => CheckAccount(result)).PublishError(errorPublisher);
		}

		private IObservable<SocialAccountLinkInfo> CheckAccount(FacebookLoginResult loginResult)
		{
			// The provider name is fixed to "facebook", matching the only login gateway used here.
			return authenticationGateway.CheckSocialAccount(loginResult.userId, "facebook", loginResult.accessToken)
			.Select
			(
				result => new SocialAccountLinkInfo(result, loginResult.userId, loginResult.accessToken, loginResult.fullName)
			);
		}
	}
}
