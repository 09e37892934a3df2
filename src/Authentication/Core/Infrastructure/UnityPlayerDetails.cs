/*
 * Keeps the signed-in player's identity and flags on the device, mostly in PlayerPrefs, with the
 * two Facebook visibility toggles held in the injected SettingsRepository. Save writes the id,
 * email and profile. GetProfile rebuilds a UserProfile from those keys and recognises a Facebook
 * user by a non-empty Facebook id. Reset deletes a fixed set of keys, resets tutorial storage and
 * flushes PlayerPrefs. Boolean flags are stored as the ints 0 and 1, and a debug fake can stand in
 * for the A/B testing tag.
 */
using Garvotor.Fenix.DevelopmentTools;
using Garvotor.Fenix.PlayerSettings.Core;
using Garvotor.Fenix.Shared.UnityDelivery;
using Functional.Maybe;
using UnityEngine;
using UserProfile = Garvotor.Fenix.Shared.Core.UserProfile;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure
{
	public class UnityPlayerDetails : PlayerDetails
	{
		/// <summary>
		/// Flags read true only when the stored int is exactly 1; a missing key reads as 0, so the
		/// flag is false.
		/// </summary>
		private const int False = 0;
		private const int True = 1;

		private readonly SettingsRepository settings;

		private const string ABTestingTagKey = "ab_testing_tag";
		private const string PointsLimitModal = "crowns_limit_modal";
		private const string UserIdKey = "user_id";
		private const string UsernameKey = "user_name";
		private const string FacebookIdKey = "facebook_id";
		private const string UserEmailKey = "playerDetails/email";
		private const string FacebookNameKey = "playerDetails/facebook_name";
		private const string JoinDateKey = "playerDetails/join_date";
		private const string DaysSinceJoinKey = "playerDetails/days_since_join";
		private const string HasPasswordKey = "playerDetails/hasPassword";
		private const string HasTeamKey = "playerDetails/hasTeam";
		private const string IsVipKey = "playerDetails/isVip";
		private const string TermsAndConditionsShownKey = "playerDetails/termsAndConditionsShown";

		public UnityPlayerDetails(SettingsRepository settings)
		{
			this.settings = settings;
		}

		public Maybe<long> GetId()
		{
			// The id is stored as text, so long.Parse throws if the stored string is not a number.
			return PlayerPrefs.HasKey(UserIdKey) ? long.Parse(PlayerPrefs.GetString(UserIdKey)).ToMaybe() : (Maybe<long>)Maybe<long>.Nothing;
		}

		public void Save(long id, string email, UserProfile profile)
		{
			// Within this class only Save writes the id and email keys, so GetId and GetProfile
			// return values only after Save has run.
			PlayerPrefs.SetString(UserIdKey, id.ToString());
			PlayerPrefs.SetString(UserEmailKey, email);
			SetProfile(profile);
		}

		private void SetProfile(UserProfile profile)
		{
			PlayerPrefs.SetString(UsernameKey, profile.Username);
			PlayerPrefs.SetString(FacebookNameKey, profile.FacebookName);
			PlayerPrefs.SetString(FacebookIdKey, profile.FacebookId);
			PlayerPrefs.SetInt(DaysSinceJoinKey, profile.DaysSinceJoin);
			// The visibility toggles go to SettingsRepository rather than PlayerPrefs, and
			// GetProfile reads them back from there.
			settings.Set(ToggleProperty.ShowMyFacebookPicture, profile.ShowFacebookPicture);
			settings.Set(ToggleProperty.ShowMyFacebookName, profile.ShowFacebookName);
		}

		public void Reset()
		{
			PlayerPrefs.DeleteKey(UserIdKey);
			PlayerPrefs.DeleteKey(UsernameKey);
			PlayerPrefs.DeleteKey(FacebookIdKey);
			PlayerPrefs.DeleteKey(UserEmailKey);
			PlayerPrefs.DeleteKey(FacebookNameKey);
			PlayerPrefs.DeleteKey(JoinDateKey);
			PlayerPrefs.DeleteKey(DaysSinceJoinKey);
			PlayerPrefs.DeleteKey(HasPasswordKey);
			PlayerPrefs.DeleteKey(ABTestingTagKey);
			PlayerPrefs.DeleteKey(PointsLimitModal);
			// Tutorial progress held elsewhere is reset too, while the HasTeam, IsVip and
			// terms-shown keys are not touched.
			UnityInfrastructureFactory.TutorialRepository().Reset();
			// Writes the deletions to disk immediately rather than leaving that until Unity writes
			// prefs on its own.
			PlayerPrefs.Save();
		}

		public Maybe<UserProfile> GetProfile()
		{
			// Without a stored id no profile is built, even if other profile keys remain.
			if (!PlayerPrefs.HasKey(UserIdKey))
			{
				return Maybe<UserProfile>.Nothing;
			}
			string facebookId = PlayerPrefs.GetString(FacebookIdKey);
			string facebookName = PlayerPrefs.GetString(FacebookNameKey);
			string username = PlayerPrefs.GetString(UsernameKey);
			long id = long.Parse(PlayerPrefs.GetString(UserIdKey));
			int daysSinceJoin = PlayerPrefs.GetInt(DaysSinceJoinKey, 0);
			// A missing Facebook id key reads as an empty string, so that case builds a
			// non-Facebook profile; both branches pass 0 as the third argument.
			var userProfile = facebookId == string.Empty
				? UserProfile.NotFromFacebook(id, username, 0).SetDaysSinceJoin(daysSinceJoin)
				: UserProfile.FromFacebook(id, username, 0, facebookId, facebookName, settings.Get(ToggleProperty.ShowMyFacebookPicture), settings.Get(ToggleProperty.ShowMyFacebookName)).SetDaysSinceJoin(daysSinceJoin);
			return userProfile.ToMaybe();
		}

		public void UpdateProfile(UserProfile profile)
		{
			SetProfile(profile);
		}

		public string GetEmail()
		{
			// Returns an empty string when no email has been saved.
			return PlayerPrefs.GetString(UserEmailKey, string.Empty);
		}

		public virtual bool IsSocial()
		{
			// False when no profile is stored.
			return GetProfile().Select(profile => profile.IsFromFacebook).OrElse(false);
		}
		
		public bool HasPassword()
		{
			return PlayerPrefs.GetInt(HasPasswordKey, False) == True;
		}

		public bool HasTeam()
		{
			return PlayerPrefs.GetInt(HasTeamKey, False) == True;
		}

		public bool IsVip()
		{
			return PlayerPrefs.GetInt(IsVipKey, False) == True;
		}

		public bool TermsAndConditionsShown()
		{
			return PlayerPrefs.GetInt(TermsAndConditionsShownKey, False) == True;
		}

		public void UpdateUserAccount(string userName)
		{
			// Changes only the stored username; the id, email and Facebook keys stay as they were.
			PlayerPrefs.SetString(UsernameKey, userName);
		}

		public Maybe<string> GetABTestingTag()
		{
			// While the debug fake tag is on, reads return the fake and SetABTestingTag ignores
			// writes, so the stored tag survives until debugging ends.
			if (DebugStorage.UsingFakeTag())
			{
				return DebugStorage.GetFakeTag();
			}
			return PlayerPrefs.HasKey(ABTestingTagKey) ? PlayerPrefs.GetString(ABTestingTagKey).ToMaybe() : Maybe<string>.Nothing;
		}

		public void SetABTestingTag(Maybe<string> abTestingUserTag)
		{
			if (DebugStorage.UsingFakeTag())
			{
				return;
			}
			// An absent tag deletes the key, so a later GetABTestingTag returns Nothing.
			abTestingUserTag.Do(tag => PlayerPrefs.SetString(ABTestingTagKey, tag)).DoWhenAbsent(() => PlayerPrefs.DeleteKey(ABTestingTagKey));
		}

		public void SetHasPassword(bool hasPassword)
		{
			PlayerPrefs.SetInt(HasPasswordKey, hasPassword ? True : False);
		}

		public void SetHasTeam(bool hasTeam)
		{
			PlayerPrefs.SetInt(HasTeamKey, hasTeam ? True : False);
		}

		public void SetIsVip(bool isVip)
		{
			PlayerPrefs.SetInt(IsVipKey, isVip ? True : False);
		}

		public void SetTermsAndConditionsShown(bool shown)
		{
			PlayerPrefs.SetInt(TermsAndConditionsShownKey, shown ? True : False);
		}
	}
}
