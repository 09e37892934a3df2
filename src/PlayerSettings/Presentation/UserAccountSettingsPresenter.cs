/*
 * Runs the account settings screen. Present loads the account details through the loader and shows
 * them with the country list, while the Facebook area shows either a link or an unlink widget
 * depending on whether the player is social. Save validates the user name and then the password,
 * sends the save, and on success updates the player details and leads back to the main settings.
 * Leaving the screen either returns to SettingsPresenter or, when the screen was opened for logout
 * and a password now exists, logs out and shows the landing screen. Request subscriptions share
 * one Disposer that Hide disposes.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Actions;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.PlayerSettings.Core.Actions;
using Garvotor.Fenix.PlayerSettings.Core.Actions.Messages;
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Garvotor.Fenix.PlayerSettings.Core.Domain.Services;
using Garvotor.Fenix.PlayerSettings.UnityDelivery.Views;
using Garvotor.Fenix.PlayerSettings.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.Core;
using static Garvotor.Fenix.Shared.Infrastructure.Metrics;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Utilities.Rx;
using UniRx;
using Functional.Maybe;
using Disposer = Garvotor.Utilities.Rx.Disposer;

namespace Garvotor.Fenix.PlayerSettings.Presentation
{
    public class UserAccountSettingsPresenter : Hideable
    {
        private const string At = "@";
        private readonly LazyInit<UserAccountSettingsView> view;
        private readonly LinkAccountPresenterFactory linkAccountPresenterFactory;
        private readonly UnlinkAccountPresenterFactory unlinkAccountPresenterFactory;

        /// <summary>
        /// Not set by the constructor; it must be assigned before leaving the screen reaches
        /// PresentMainSettings, which calls its Present.
        /// </summary>
        public SettingsPresenter settingsPresenter;

        private readonly Func<IObservable<Unit>> logout;

        private readonly PlayerDetails playerDetails;

        private readonly Func<IObservable<UserAccountSettings>> retrieveAccountUserSettings;

        private readonly Func<string, Maybe<string>, string, IObservable<SaveUserAccountSettingsResult>>
            saveUserAccountSettings;

        private readonly Func<List<Country>> availableCountries;
        /// <summary>
        /// Set by PresentBeforeLogout and cleared by each plain Present, so only exits from a
        /// screen opened for logout try to log out once a password exists.
        /// </summary>
        private bool mustLogout;
        private readonly LandingPresenter landingPresenter;
        private readonly Func<IObservable<Unit>> loginWithEmail;
        /// <summary>
        /// Both widget presenters are created only when GetView first builds the view, and they
        /// stay null until then.
        /// </summary>
        private UnlinkAccountPresenter unlinkAccountPresenter;
        private LinkAccountPresenter linkAccountPresenter;
        private readonly UserAccountSettingsModal userAccountSettingsModal;
        private readonly UserNameValidator userNameValidator;
        private readonly PasswordValidator passwordValidator;

        /// <summary>
        /// Holds the load, save and login subscriptions; Hide disposes them all.
        /// </summary>
        private readonly Disposer subscriptions = Disposer.Create();

        protected UserAccountSettingsPresenter()
        {
        }

        public UserAccountSettingsPresenter(
            LazyInit<UserAccountSettingsView> view,
            RetrieveAccountSettings retrieveAccountSettings,
            RetrieveCountries retrieveCountries,
            SaveUserAccountSettings saveUserAccountSettings,
            Logout logoutAction,
            LogInWithEmail loginWithEmail,
            LinkAccountPresenterFactory linkAccountPresenterFactory,
            UnlinkAccountPresenterFactory unlinkAccountPresenterFactory,
            LandingPresenter landingPresenter,
            LoaderView loader,
            PlayerDetails playerDetails,
            UserAccountSettingsModal userAccountSettingsModal,
            UserNameValidator userNameValidator,
            PasswordValidator passwordValidator)
        {
            this.view = view;
            this.linkAccountPresenterFactory = linkAccountPresenterFactory;
            this.unlinkAccountPresenterFactory = unlinkAccountPresenterFactory;
            this.landingPresenter = landingPresenter;

            // Wrapped in Loader.ShowLoading with the loader view, as are the login, save and
            // logout actions below.
            retrieveAccountUserSettings = () => Loader.Presentation.Loader.ShowLoading(retrieveAccountSettings.Execute(), loader);

            // Logs in again with the player's email and an empty string as the second argument; it
            // runs after a Facebook unlink succeeds.
            this.loginWithEmail =
                () => Loader.Presentation.Loader.ShowLoading(loginWithEmail.Execute(playerDetails.GetEmail(), string.Empty), loader);

            this.saveUserAccountSettings = (userName, password, country) =>
                Loader.Presentation.Loader.ShowLoading(saveUserAccountSettings.Execute(userName, password, country), loader);

            availableCountries = retrieveCountries.Execute;
            this.playerDetails = playerDetails;
            this.userAccountSettingsModal = userAccountSettingsModal;
            this.userNameValidator = userNameValidator;
            this.passwordValidator = passwordValidator;
            mustLogout = false;
            logout = () => Loader.Presentation.Loader.ShowLoading(logoutAction.Execute(), loader);
        }

        private UserAccountSettingsView GetView()
        {
            // The callback builds the Facebook link and unlink presenters from the view's widgets
            // and wires the back, save, unlink-success and link-success events.
            return view.Get(userAccountView =>
            {
                userAccountView.OnBackClick += PresentMainSettings;
                userAccountView.OnSaveSettings += Save;
                unlinkAccountPresenter = unlinkAccountPresenterFactory.Create(
                    userAccountView.GetFacebookUnlinkAccountWidget());
                unlinkAccountPresenter.OnUnlinkSuccess += UnlinkFromFacebook;
                linkAccountPresenter =
                    linkAccountPresenterFactory.Create(userAccountView.GetFacebookLinkAccountWidget());
                linkAccountPresenter.OnLinkSuccess += PresentFacebookSettings;
            });
        }

        public virtual void Present()
        {
            mustLogout = false;
            // GetView must run before PresentFacebookSettings, which uses the widget presenters
            // that the view callback creates.
            var accountSettingsView = GetView();
            PresentFacebookSettings();
            subscriptions.Add(retrieveAccountUserSettings()
                .Subscribe(user =>
                {
                    // The countries are fetched again each time the account details arrive.
                    accountSettingsView.Show(user.Username.Replace(At, string.Empty), user.Email, user.Country,
                        availableCountries());
                }));
        }

        private void PresentFacebookSettings()
        {
            // A social player gets the unlink widget and the profile details, and
            // GetProfile().Value expects a profile to exist in that case; any other player gets
            // the link widget at the Settings location.
            if (playerDetails.IsSocial())
            {
                linkAccountPresenter.Hide();
                unlinkAccountPresenter.Present();
                GetView().SetFacebookDetails(playerDetails.GetProfile().Value);
            }
            else
            {
                unlinkAccountPresenter.Hide();
                linkAccountPresenter.Present(LinkSocialAccountLocation.Settings);
            }
        }

        public virtual void PresentMainSettings(Action onExitAction, bool hasChangesWithoutSaving)
        {
            // With unsaved changes, the modal is given both onExitAction and the parameterless
            // PresentMainSettings; otherwise the screen goes straight back.
            if (hasChangesWithoutSaving)
            {
                userAccountSettingsModal.ViewConfirmationToExit(onExitAction, PresentMainSettings);
            }
            else
            {
                PresentMainSettings();
            }
        }

        public virtual void Save(string userName, Maybe<string> password, Maybe<string> repeatedPassword,
            string country)
        {
            // The user name is checked first, so when both fields are invalid only the user name
            // error is shown.
            if (!IsAValidUserName(userName)) return;
            if (!IsAValidPassword(password, repeatedPassword)) return;

            var subscription = saveUserAccountSettings(userName, password, country).Subscribe(result =>
            {
                if (result.IsSuccess)
                {
                    // Hide disposes the subscriptions, this one included, from inside its own
                    // callback; the player details are updated after that.
                    Hide();
                    playerDetails.UpdateUserAccount(userName);
                    // Records whether a password was entered; PresentMainSettings reads
                    // HasPassword, so a screen opened for logout now logs out once the success
                    // modal leads back.
                    playerDetails.SetHasPassword(password.HasValue);
                    userAccountSettingsModal.ViewSavedSettingsSuccess(PresentMainSettings);
                }
                else
                {
                    // On failure the screen stays open with the error shown, so the user can
                    // correct the fields and save again.
                    userAccountSettingsModal.ViewSavedSettingsError(result.Error);
                }
            });

            subscriptions.Add(subscription);
        }

        private void UnlinkFromFacebook()
        {
            // Once the email login emits, the Facebook area is redrawn from the player's current
            // social state.
            var disposable = loginWithEmail().Subscribe(_ => { PresentFacebookSettings(); });
            subscriptions.Add(disposable);
        }

        public virtual void Hide()
        {
            // The widget presenters exist only once the view has been built, so both are hidden
            // inside this check.
            if (view.IsInstantiated())
            {
                GetView().Hide();

                linkAccountPresenter.Hide();
                unlinkAccountPresenter.Hide();
            }

            subscriptions.Dispose();
        }

        public Type GetViewType()
        {
            return typeof(UserAccountSettingsView);
        }

        private void PresentMainSettings()
        {
            // For example, a player who arrives through PresentBeforeLogout and saves with a
            // password gets SetHasPassword(true), so the success modal leads here onto the logout
            // branch.
            if (mustLogout && playerDetails.HasPassword())
            {
                logout()
                    .Subscribe(_ => { PresentLanding(); });
            }
            else
            {
                // This screen is hidden only after the main settings stream emits.
                settingsPresenter.Present()
                    .Subscribe(_ => { Hide(); });
            }
        }

        private void PresentLanding()
        {
            landingPresenter.Present();
        }


        private bool IsAValidPassword(Maybe<string> password, Maybe<string> repeatedPassword)
        {
            var result = passwordValidator.Execute(password, repeatedPassword);

            switch (result)
            {
                // Empty and wrong-length passwords share the length error message.
                case PasswordValidatorResult.EmptyPassword:
                    userAccountSettingsModal.ViewInvalidPasswordLengthError();
                    return false;
                case PasswordValidatorResult.InvalidPasswordLength:
                    userAccountSettingsModal.ViewInvalidPasswordLengthError();
                    return false;
                case PasswordValidatorResult.PasswordAndRepeatedPasswordNotMatched:
                    userAccountSettingsModal.ViewPasswordAndRepeatedPasswordNotMatchedError();
                    return false;
                // A result not listed above passes only if it is Ok, and it shows no modal.
                default:
                    return result == PasswordValidatorResult.Ok;
            }
        }

        private bool IsAValidUserName(string userName)
        {
            var result = userNameValidator.Execute(userName);

            switch (result)
            {
                case UserNameValidatorResult.EmptyUserName:
                    userAccountSettingsModal.ViewEmptyUserNameError();
                    return false;
                case UserNameValidatorResult.InvalidUserNameLength:
                    userAccountSettingsModal.ViewInvalidUserNameLengthError();
                    return false;
                case UserNameValidatorResult.InvalidUserNameFormat:
                    userAccountSettingsModal.ViewInvalidUserNameFormatError();
                    return false;
                // As with passwords, a result not listed above passes only if it is Ok.
                default:
                    return result == UserNameValidatorResult.Ok;
            }
        }

        /// <summary>
        /// Flags the logout once presented, so returning from this screen logs out once a
        /// password exists.
        /// </summary>
        public virtual void PresentBeforeLogout()
        {
            Present();
            // Set after Present because Present resets the flag to false.
            mustLogout = true;
        }
    }
}
