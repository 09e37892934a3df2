/*
 * Drives the main settings screen. Present shows the dock and the lazily built view with the
 * player's profile and email, then returns a stream that fills the toggles from the retrieved
 * settings. View events come back to the toggle, account and logout handlers. The mail and
 * Facebook toggles set a dirty flag that Hide reads to decide whether to save before disposing the
 * shared subscriptions. Logout branches on whether the player has a password, and hands off to the
 * account settings screen when a password must be set first.
 */
using Garvotor.Fenix.PlayerSettings.Core;
using Garvotor.Fenix.PlayerSettings.Core.Actions;
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Garvotor.Fenix.PlayerSettings.UnityDelivery;
using Garvotor.Fenix.PlayerSettings.UnityDelivery.Views;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Translation;
using UniRx;
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Actions;
using Garvotor.Fenix.Authentication.Core.Errors;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.PlayerSettings.UnityDelivery.Widgets;
using Garvotor.Utilities.Rx;
using Functional.Maybe;

namespace Garvotor.Fenix.PlayerSettings.Presentation
{
    public class SettingsPresenter : Hideable
    {
        /// <summary>
        /// Holds the save subscription made by Hide, which HideWithoutSaving disposes once that
        /// save emits.
        /// </summary>
        private readonly Disposer subscriptions = new Disposer();

        private readonly LazyInit<SettingsView> view;
        private readonly AudioToggler audioToggler;

        private readonly LandingPresenter landingPresenter;
        private readonly DockWidgetPresenter dockWidgetPresenter;
        private readonly UserAccountSettingsPresenter userAccountSettingsPresenter;
        private readonly SettingsModal settingsModal;
        private readonly Translator translator;

        private readonly Action<ToggleProperty, bool> toggleSetting;
        private readonly Func<UserProfile> userProfile;
        private readonly Func<string> email;
        private readonly Func<IObservable<UserSettings>> retrieveSettings;
        private readonly Func<IObservable<Unit>> saveSettings;
        private readonly Func<IObservable<Unit>> logout;
        private readonly Func<bool> hasPassword;
        /// <summary>
        /// Set by the mail and Facebook toggles; Hide saves only while it is true and then clears
        /// it.
        /// </summary>
        private bool dirty;

        protected SettingsPresenter()
        {
        }

        public SettingsPresenter(
            RetrieveSettings retrieveSettingsAction,
            SaveSettings saveSettingsAction,
            ToggleSetting toggleSettingAction,
            Logout logoutAction,
            PlayerDetails playerDetails,
            LazyInit<SettingsView> view,
            AudioToggler audioToggler,
            LandingPresenter landingPresenter,
            DockWidgetPresenter dockWidgetPresenter,
            UserAccountSettingsPresenter userAccountSettingsPresenter,
            SettingsModal settingsModal,
            Translator translator,
            LoaderView loader)
        {
            // Each action is wrapped in Loader.ShowLoading with the loader view, and each call of
            // a wrapper invokes the action's Execute again.
            retrieveSettings = () => Loader.Presentation.Loader.ShowLoading(retrieveSettingsAction.Execute(), loader);
            saveSettings = () => Loader.Presentation.Loader.ShowLoading(saveSettingsAction.Execute(), loader);
            toggleSetting = toggleSettingAction.Execute;
            // The profile is read again on each call, so name and avatar refreshes see its current
            // value; when no profile exists, OrElse is given an InvalidSession.
            userProfile = () => playerDetails.GetProfile().OrElse(() => new InvalidSession());
            hasPassword = () => playerDetails.HasPassword();
            email = () => playerDetails.GetEmail();
            logout = () => Loader.Presentation.Loader.ShowLoading(logoutAction.Execute(), loader);

            this.view = view;
            this.audioToggler = audioToggler;
            this.landingPresenter = landingPresenter;
            this.dockWidgetPresenter = dockWidgetPresenter;
            this.userAccountSettingsPresenter = userAccountSettingsPresenter;
            this.settingsModal = settingsModal;
            this.translator = translator;
        }

        public virtual IObservable<Unit> Present()
        {
            ShowDock();

            // View access goes through GetView so the view's events are wired to this presenter
            // before Show is called.
            GetView().Show(userProfile(), email());
            GetView().UpdateVersionNumber(translator.Translate("TID_app_name"));

            // The toggles are filled from the retrieved settings as the value passes through Do;
            // callers see only a Unit, as UserAccountSettingsPresenter does when it returns here
            // before hiding itself.
            return retrieveSettings().Do(PresentSettings).AsUnitObservable();
        }

        private SettingsView GetView()
        {
            // The callback passed to view.Get attaches all seven view events to this presenter's
            // handlers.
            return view.Get(settingsView =>
            {
                settingsView.OnSoundToggle += SoundToggle;
                settingsView.OnNotificationSoundToggle += NotificationSoundToggle;
                settingsView.OnMailNewsToggle += MailNewsToggle;
                settingsView.OnFacebookShowMyNameToggle += FacebookShowMyNameToggle;
                settingsView.OnFacebookShowMyPhotoToggle += FacebookShowMyPhotoToggle;
                settingsView.OnLogout += Logout;
                settingsView.OnUserAccountClick += PresentUserAccountSettings;
            });
        }

        private void PresentSettings(UserSettings settings)
        {
            GetView().SetToggleValues(settings);
        }

        public void SoundToggle(bool active)
        {
            // Sound is stored through toggleSetting and applied to the volume at once through
            // audioToggler; unlike the mail and Facebook toggles, it does not set the dirty flag.
            toggleSetting(ToggleProperty.Sound, active);
            audioToggler.Toggle(active);
        }

        public void NotificationSoundToggle(bool active)
        {
        }

        public void MailNewsToggle(bool active)
        {
            SetAsDirty();
            toggleSetting(ToggleProperty.MailNews, active);
        }

        public void FacebookShowMyNameToggle(bool active)
        {
            SetAsDirty();
            toggleSetting(ToggleProperty.ShowMyFacebookName, active);
            // Re-reads the profile after toggleSetting has run, so the name is redrawn from the
            // profile as it stands afterwards.
            GetView().UpdateName(userProfile());
        }

        public void FacebookShowMyPhotoToggle(bool active)
        {
            SetAsDirty();
            toggleSetting(ToggleProperty.ShowMyFacebookPicture, active);
            // Like the name toggle, the avatar is redrawn from the profile read after the setting
            // changes.
            GetView().UpdateAvatar(userProfile());
        }

        public virtual void Hide()
        {
            // SaveIfNecessary reads dirty here, before it is cleared below; when the save, or the
            // immediate Unit if nothing changed, emits, HideWithoutSaving disposes the
            // subscriptions, this one included.
            var subscription = SaveIfNecessary().Subscribe(_ => { HideWithoutSaving(); });

            subscriptions.Add(subscription);

            // Checked so that hiding a screen that was never shown does not build the view just to
            // hide it.
            if (view.IsInstantiated())
            {
                GetView().Hide();
            }

            dirty = false;

            dockWidgetPresenter.Hide();
        }

        public Type GetViewType()
        {
            return typeof(SettingsView);
        }

        private IObservable<Unit> SaveIfNecessary()
        {
            return dirty ? saveSettings() : Observable.ReturnUnit();
        }

        private void HideWithoutSaving()
        {
            subscriptions.Dispose();
        }

        public virtual void PresentUserAccountSettings()
        {
            // Hide runs first, so pending mail or Facebook changes are saved before the account
            // screen opens.
            Hide();
            userAccountSettingsPresenter.Present();
        }

        public void Logout()
        {
            // The dock is hidden while a modal is up; ShowDock is passed as the second callback to
            // bring it back.
            dockWidgetPresenter.Hide();

            if (hasPassword())
            {
                settingsModal.ShowLogoutConfirmation(DoLogout, ShowDock);
            }
            else
            {
                // Without a password, the player is sent to the account screen in logout mode,
                // where leaving after a password has been set logs out.
                settingsModal.ShowSetPassword(PresentUserAccountSettingsBeforeLogout, ShowDock);
            }
        }

        public void DoLogout()
        {
            logout().Subscribe(_ => { PresentLanding(); });
        }

        public virtual void PresentUserAccountSettingsBeforeLogout()
        {
            // Only disposes the subscriptions: there is no save, and neither the view nor the dock
            // is hidden here.
            HideWithoutSaving();
            userAccountSettingsPresenter.PresentBeforeLogout();
        }

        private void ShowDock()
        {
            dockWidgetPresenter.Present(DockLocation.Settings);
        }

        private void PresentLanding()
        {
            HideWithoutSaving();
            landingPresenter.Present();
        }

        /// <summary>
        /// Public so that other code can mark the settings for saving on the next Hide.
        /// </summary>
        public void SetAsDirty()
        {
            dirty = true;
        }
    }
}
