/*
 * Unity view for the main settings screen. It starts hidden and forwards its toggles and buttons
 * to the presenter as C# events. When told to, it fills the account name, email, avatar, version
 * label and toggle values.
 */
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

namespace Garvotor.Fenix.PlayerSettings.UnityDelivery.Views
{
    public class SettingsView : MonoBehaviour
    {
        [SerializeField] private AnimatedToggle sound;
        [SerializeField] private AnimatedToggle notificationSound;
        [SerializeField] private AnimatedToggle mailNews;
        [SerializeField] private AnimatedToggle facebookShowMyName;
        [SerializeField] private AnimatedToggle facebookShowMyPhoto;
        [SerializeField] private GameObject facebookSettingsHolder;
        [SerializeField] private TextMeshProUGUI accountName;
        [SerializeField] private TextMeshProUGUI accountEmail;
        [SerializeField] private TextMeshProUGUI gameVersion;
        [SerializeField] private UserAvatar avatar;
        [SerializeField] private Button accountButton;
        [SerializeField] private Button closeSession;

        public event Action<bool> OnSoundToggle;
        public event Action<bool> OnNotificationSoundToggle;
        public event Action<bool> OnMailNewsToggle;
        public event Action<bool> OnFacebookShowMyNameToggle;
        public event Action<bool> OnFacebookShowMyPhotoToggle;
        public event Action OnUserAccountClick;
        public event Action OnLogout;

        private void Awake()
        {
            // Because the object deactivates itself here, Unity defers Start until Show first
            // activates it.
            Hide();
        }

        private void Start()
        {
            // Each toggle receives the handlers subscribed to its event at this moment, so
            // handlers added later are not forwarded; the button lambdas below read their events
            // at click time instead.
            sound.OnToggle += OnSoundToggle;
            notificationSound.OnToggle += OnNotificationSoundToggle;
            mailNews.OnToggle += OnMailNewsToggle;
            facebookShowMyName.OnToggle += OnFacebookShowMyNameToggle;
            facebookShowMyPhoto.OnToggle += OnFacebookShowMyPhotoToggle;
            accountButton.onClick.AddListener(() => OnUserAccountClick());
            closeSession.onClick.AddListener(() => OnLogout());
        }

        public virtual void Show(UserProfile userProfile, string email)
        {
            // The Facebook settings block is shown only for profiles from Facebook.
            facebookSettingsHolder.SetActive(userProfile.IsFromFacebook);
            gameObject.SetActive(true);
            SetAccountInfo(userProfile, email);
        }

        public virtual void UpdateVersionNumber(string appName)
        {
            // Produces the app name, a space, a dash, a space and then Application.version.
            gameVersion.text = appName + " - " + Application.version;
        }

        public virtual void SetToggleValues(UserSettings userSettings)
        {
            sound.SetValue(userSettings.Sound);
            mailNews.SetValue(userSettings.MailNews);
            notificationSound.SetValue(userSettings.NotificationSound);
            facebookShowMyName.SetValue(userSettings.FacebookShowMyName);
            facebookShowMyPhoto.SetValue(userSettings.FacebookShowMyPhoto);
        }

        private void SetAccountInfo(UserProfile userProfile, string email)
        {
            // The email comes from the argument, while the name and avatar come from the profile.
            accountEmail.text = email;
            UpdateName(userProfile);
            UpdateAvatar(userProfile);
        }

        public virtual void UpdateAvatar(UserProfile userProfile)
        {
            avatar.Show(userProfile, false);
        }

        public virtual void UpdateName(UserProfile userProfile)
        {
            accountName.text = userProfile.DisplayName;
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
