/*
 * A Unity screen for editing account settings: user name, a new password typed twice, and a
 * country picked from a pop-up list of flag items. It does not save anything itself; it raises
 * OnSaveSettings and OnBackClick and leaves the work to a subscriber. Awake wires the buttons and
 * field listeners, loads the flag sprites and starts hidden. Show fills the fields, builds the
 * country items if none exist, marks the user's country and hides the save button. Any later edit
 * or country pick shows the save button again. Hide destroys the items, so the next Show rebuilds
 * them from its own country list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Collections;
using Garvotor.Fenix.Authentication.UnityDelivery.Views;
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Garvotor.Fenix.PlayerSettings.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Garvotor.Fenix.Utils;
using Functional.Maybe;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Garvotor.Fenix.PlayerSettings.UnityDelivery.Views
{
	public class UserAccountSettingsView : MonoBehaviour, BackAble
	{
		[SerializeField] Button backButton;
		[SerializeField] Button saveButton;
		[SerializeField] TMP_InputField userName;
		[SerializeField] TMP_InputField newPassword;
		[SerializeField] TMP_InputField repeatNewPassword;
		[SerializeField] TextMeshProUGUI email;
		[SerializeField] TextMeshProUGUI countryName;
		[SerializeField] Image countryFlag;
		[SerializeField] Button countryButton;
		[SerializeField] GameObject countrySelectorPopUp;
		[SerializeField] Button countrySelectorPopUpCancelButton;
		[SerializeField] GameObject countriesContainer;
		[SerializeField] CountryItemView countryItemViewPrefab;
		[SerializeField] private UnityUnlinkAccountWidgetView facebookDetailsContainer;
		[SerializeField] private UnityLinkAccountWidget facebookLoginContainer;
		[SerializeField] private TextMeshProUGUI facebookName;
		[SerializeField] UserAvatar facebookAvatar;
		/// <summary>
		/// Keyed by sprite asset name, but looked up with the lower-cased country code, so a flag
		/// is found only when its sprite is named with that code in lower case.
		/// </summary>
		Map<string, Sprite> allFlagSprites;
		List<CountryItemView> allCountryItems;
		/// <summary>
		/// Set by Show and replaced by OnSelectNewCountry; this is the code that SaveSettings
		/// reports.
		/// </summary>
		string userCountryCode;
		/// <summary>
		/// The handler receives SaveSettings as a callback plus whether the save button is showing,
		/// which is true only after an edit since the last Show.
		/// </summary>
		public event Action<Action, bool> OnBackClick;
		public event Action<string, Maybe<string>, Maybe<string>, string> OnSaveSettings;

		void Awake()
		{
			// The event is invoked directly, so a handler must be subscribed before the back
			// button can be pressed.
			backButton.onClick.AddListener(() => { OnBackClick(SaveSettings, saveButton.IsActive()); });
			saveButton.onClick.AddListener(SaveSettings);
			countryButton.onClick.AddListener(() => { countrySelectorPopUp.SetActive(true); });
			countrySelectorPopUpCancelButton.onClick.AddListener(HideCountryPopUp);
			// ToDictionary throws if two sprites under Sprites/Flags share a name.
			allFlagSprites = Resources.LoadAll<Sprite>("Sprites/Flags")
				.ToDictionary(key => key.name)
				.ToMap();
			allCountryItems = new List<CountryItemView>();
			newPassword.onValueChanged.AddListener(aValue => { EnableSaveButton(); });
			repeatNewPassword.onValueChanged.AddListener(repeated => { EnableSaveButton(); });
			userName.onValueChanged.AddListener(aValue => { EnableSaveButton(); });
			// Hide runs last so the view starts inactive; with no items yet, its destroy loop does
			// nothing.
			Hide();
		}

		public void OnBack()
		{
			// Device back closes an open country pop-up first, and only otherwise acts as the back
			// button.
			if (countrySelectorPopUp.active)
				countrySelectorPopUpCancelButton.SimulateClick();
			else
				backButton.SimulateClick();
		}

		void Reset()
		{
			// Only the password fields are cleared, because Show overwrites the name and email
			// right after.
			newPassword.text = string.Empty;
			repeatNewPassword.text = string.Empty;
		}

        void EnableSaveButton()
		{
			saveButton.gameObject.SetActive(true);
		}

        void HideCountryPopUp()
        {
			countrySelectorPopUp.SetActive(false);
        }

		/// <summary>
		/// Country items are built only when none exist, so a different country list on a later
		/// call before Hide is not picked up.
		/// </summary>
		public virtual void Show(string userName, string email, string userCountryCode, List<Country> countries)
		{
			Reset();
			this.userName.text = userName;
			this.email.text = email;
			this.userCountryCode = userCountryCode;
			if (allCountryItems.IsEmpty())
			{
				InitializeCountries(countries);
			}
			// Clears check marks left on items that survive from an earlier Show.
			UnCheckSelectedCountries();
			CheckCountry(userCountryCode, countries);
			// Must follow CheckCountry, because ShowCountry turns the save button on; in the other
			// order, the view would open with save showing.
			saveButton.gameObject.SetActive(false);
			gameObject.SetActive(true);
		}

		void CheckCountry(string countryCode, List<Country> countries)
		{
			// If the code is not in the list, nothing changes: the country label and flag keep
			// their old values.
			countries.FirstMaybe(aCountry => countryCode == aCountry.Code)
				.Do(country => {
					ShowCountry(countryCode, country.Name);
					// Selects nothing if the country exists but has no item, which happens when no
					// flag sprite matched its code.
					allCountryItems.FirstMaybe(item => item.Code == countryCode).Do(item => item.SelectCountry());
				});
		}

		void UnCheckSelectedCountries()
		{
			allCountryItems.ForEach(item => item.UnCheckSelectedCountry());
		}

		void InitializeCountries(List<Country> countries)
		{
			foreach (var country in countries)
			{
				// A country with no sprite for its lower-cased code gets no item and cannot be
				// picked in the pop-up.
				allFlagSprites.Get(country.Code.ToLower())
					.Do(flag => {
					var item = Instantiate(countryItemViewPrefab, countriesContainer.transform);
					item.Show(country.Name, flag, country.Code, OnSelectNewCountry);
					allCountryItems.Add(item);
				});
			}
		}

		public virtual void Hide()
		{
			gameObject.SetActive(false);
			foreach (var countryItem in allCountryItems)
			{
				// Destroying the items and clearing the list makes the next Show rebuild them.
				Destroy(countryItem.gameObject);
			}
			allCountryItems.Clear();
		}

        void SaveSettings()
		{
			// An empty field becomes Nothing rather than an empty string, so a password left blank
			// is reported as absent.
			var userPassword = newPassword.text == string.Empty ? Maybe<string>.Nothing : newPassword.text.ToMaybe();
			var repeatedPassword = repeatNewPassword.text == string.Empty ? Maybe<string>.Nothing : repeatNewPassword.text.ToMaybe();

			OnSaveSettings(userName.text, userPassword, repeatedPassword, userCountryCode);
		}

		void OnSelectNewCountry(string selectedCountryCode, string selectedCountryName)
		{
			userCountryCode = selectedCountryCode;
			// ToList takes a snapshot before unchecking. The clicked item sets its own check mark
			// after this callback returns, so it stays marked.
			allCountryItems.Where(country => country.IsSelectedCountry())
                .ToList()
			    .ForEach(country => country.UnCheckSelectedCountry());
			ShowCountry(selectedCountryCode, selectedCountryName);
			HideCountryPopUp();
		}

		void ShowCountry(string countryCode, string countryName)
		{
			this.countryName.text = countryName;
			// Without a matching sprite, the flag image keeps its previous sprite.
			allFlagSprites.Get(countryCode.ToLower()).Do(flag => { countryFlag.sprite = flag; });
			EnableSaveButton();
		}
		
		public UnityLinkAccountWidget GetFacebookLinkAccountWidget()
		{
			return facebookLoginContainer;
		}

		public UnityUnlinkAccountWidgetView GetFacebookUnlinkAccountWidget()
		{
			return facebookDetailsContainer;
		}

		public virtual void SetFacebookDetails(UserProfile profile)
		{
			facebookName.text = profile.DisplayName;
			facebookAvatar.Show(profile, false);
		}
	}
}
