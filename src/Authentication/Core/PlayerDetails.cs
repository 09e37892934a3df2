/*
 * Declares local storage for the signed-in player. Save stores id, email and profile in one call,
 * and separate getters and setters hold the password, team, VIP and terms-shown flags. Id, profile
 * and A/B testing tag are Maybe values, so callers must handle the case where they are absent.
 */
using Functional.Maybe;
using Garvotor.Fenix.Shared.Core;

namespace Garvotor.Fenix.Authentication.Core
{
	public interface PlayerDetails
	{
		Maybe<long> GetId();

		void Save(long id, string email, UserProfile profile);

		void Reset();

		Maybe<UserProfile> GetProfile();

		void UpdateProfile(UserProfile profile);

		string GetEmail();

		bool IsSocial();

		bool HasPassword();

		void SetHasPassword(bool hasPassword);

		bool HasTeam();

		void SetHasTeam(bool hasTeam);

		bool IsVip();

		void SetIsVip(bool isVip);

		bool TermsAndConditionsShown();

		void SetTermsAndConditionsShown(bool shown);

		void UpdateUserAccount(string userName);

		Maybe<string> GetABTestingTag();

		void SetABTestingTag(Maybe<string> abTestingUserTag);
	}
}
