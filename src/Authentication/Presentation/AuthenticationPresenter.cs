/*
 * Drives the email and Facebook sign-in screen. View events call Login, RecoverPassword,
 * LogInWithFacebook, GoToEmailInput or PresentLanding, and each server call goes through a
 * delegate built in the constructor that wraps the action in the shared loader. A successful login
 * logs a metric and goes home. A failed one becomes a LoginError whose reason picks the next
 * screen or alert, and UserNotFound can lead on to Register. Login and registration subscriptions
 * are collected in one Disposer, which Hide disposes along with closing the modal and, if it
 * exists, the view.
 */
using System;
using System.Text.RegularExpressions;
using Garvotor.Fenix.Authentication.Core.Actions;
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Garvotor.Fenix.Authentication.Core.Errors;
using Garvotor.Fenix.Authentication.UnityDelivery.Modals;
using Garvotor.Fenix.Authentication.UnityDelivery.Views;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Utilities.Rx;
using UniRx;
using LoaderPresenter = Garvotor.Fenix.Loader.Presentation.Loader;

namespace Garvotor.Fenix.Authentication.Presentation
{
    public class AuthenticationPresenter : Hideable
    {
        private const string EmailAddressPattern = @"[a-zA-Z0-9\+\._\%\-\+]{1,256}\@[a-zA-Z0-9][a-zA-Z0-9\-]{0,64}(\.[a-zA-Z0-9][a-zA-Z0-9\-]{1,25})+";
        private readonly LazyInit<AuthenticationView> view;
        private readonly RegistrationModal registrationModal;
        /// <summary>
        /// Collects the login and registration subscriptions so Hide can dispose them together; the
        /// Facebook and reset-password subscriptions are never added here.
        /// </summary>
        private readonly Disposer subscriptions = Disposer.Create();
        private readonly Func<string, string, IObservable<Unit>> login;
        private readonly Func<string, IObservable<Unit>> registerEmailUser;
        private readonly Func<string, IObservable<ResetPasswordResult>> resetPassword;
        private readonly Shared.Infrastructure.Metrics metrics;
        private readonly AuthenticationNavigator authenticationNavigator;
        private readonly Func<IObservable<LoginWithFacebookResult>> loginWithFacebook;

        protected AuthenticationPresenter()
        {
        }

        public AuthenticationPresenter(LogInWithEmail loginAction,
            RegisterEmailUser registerEmailUserAction,
            ResetPassword resetPasswordAction,
            LazyInit<AuthenticationView> view,
            LoaderView loader,
            RegistrationModal registrationModal,
            Shared.Infrastructure.Metrics theMetrics,
            AuthenticationNavigator authenticationNavigator,
            LoginWithFacebook loginWithFacebookAction)
        {
            // Each delegate defers Execute until it is called and wraps the resulting observable
            // with LoaderPresenter.ShowLoading against the shared loader view, so callers only
            // need to subscribe.
            login = (email, password) => LoaderPresenter.ShowLoading(loginAction.Execute(email, password), loader);
            registerEmailUser = email => LoaderPresenter.ShowLoading(registerEmailUserAction.Execute(email), loader);
            resetPassword = email => LoaderPresenter.ShowLoading(resetPasswordAction.Execute(email), loader);
            metrics = theMetrics;
            this.authenticationNavigator = authenticationNavigator;
            loginWithFacebook = () => LoaderPresenter.ShowLoading(loginWithFacebookAction.Execute(), loader);

            this.registrationModal = registrationModal;
            this.view = view;
        }
        
        private AuthenticationView GetView()
        {
            // The callback given to Get wires five view events to this presenter. Hide checks
            // IsInstantiated first, so it only reaches GetView for a view that already exists.
            return view.Get(authenticationView =>
            {
                authenticationView.OnLogin += Login;
                authenticationView.OnCancelLogin += PresentLanding;
                authenticationView.OnGoBackToEmailInput += GoToEmailInput;
                authenticationView.OnRecoverPassword += RecoverPassword;
                authenticationView.OnLogInWithFacebook += LogInWithFacebook;
            });
        }

        public void Register(string email)
        {
            var disposable = registerEmailUser(email)
                .Subscribe(_ => { PresentDashboard(); }, error => { registrationModal.ShowUnexpectedAuthenticationErrorAlert(); });

            subscriptions.Add(disposable);
        }

        public void Present()
        {
            GetView().ShowEmailInput();
        }

        public void Login(string email, string password = "")
        {
            // IsInvalid passes email straight to Regex.IsMatch, which throws ArgumentNullException
            // on null; a failed match shows the format alert and no login request is made.
            if (IsInvalid(email))
            {
                registrationModal.ShowInvalidEmailFormatAlert();
                return;
            }

            DoLogin(email, password);
        }

        private void DoLogin(string email, string password = "")
        {
            var disposable = login(email, password)
                .Subscribe(_ => { HandleAutomaticLogin(); },
                    error => { HandleError(email, LoginError.HandleError(error)); });

            subscriptions.Add(disposable);
        }

        public void Hide()
        {
            registrationModal.Hide();
            // PresentDashboard and GoToEmailInput both call Hide, so the modal close and this
            // disposal run before they navigate or show the email step again.
            subscriptions.Dispose();

            if (view.IsInstantiated())
            {
                GetView().Hide();
            }
        }

        public Type GetViewType()
        {
            return typeof(AuthenticationView);
        }

        private bool IsInvalid(string email)
        {
            return !Regex.IsMatch(email, EmailAddressPattern);
        }

        private void GoToEmailInput()
        {
            Hide();
            GetView().ShowEmailInput();
        }

        private void HandleAutomaticLogin()
        {
            metrics.LogInWithEmail();
            PresentDashboard();
        }

        private void PresentDashboard()
        {
            Hide();
            authenticationNavigator.GoToHome();
        }

        private void PresentLanding()
        {
            authenticationNavigator.GoToLanding();
        }

        /// <summary>
        /// The reason decides the next step: UserNotFound offers sign-up, UserHasPassword asks for a
        /// password, UserHasNoPassword offers recovery, the rest show alerts. A reason not listed
        /// here does nothing.
        /// </summary>
        private void HandleError(string email, LoginError loginError)
        {
            // Only the UserNotFound, UserHasPassword and UserHasNoPassword branches log the reason
            // to metrics.
            if (loginError.Result == LoginErrorReason.UserNotFound)
            {
                // Confirming the dialog calls Register with the address that failed, which shows
                // the dashboard on success or the generic error alert on any failure.
                registrationModal.ShowRegisterNewUserConfirmation(() => { Register(email); });

                metrics.LogInWithEmail(loginError.Result);
            }
            else if (loginError.Result == LoginErrorReason.InvalidPassword)
            {
                registrationModal.ShowInvalidPasswordAlert();
            }
            else if (loginError.Result == LoginErrorReason.UserHasPassword)
            {
                GetView().ShowPasswordInput();
                metrics.LogInWithEmail(loginError.Result);
            }
            else if (loginError.Result == LoginErrorReason.UserHasNoPassword)
            {
                GetView().ShowRecoverPassword();
                metrics.LogInWithEmail(loginError.Result);
            }
            else if (loginError.Result == LoginErrorReason.UnhandledError)
            {
                registrationModal.ShowUnexpectedAuthenticationErrorAlert();
            }
        }

        public void RecoverPassword(string email)
        {
            resetPassword(email.Trim()).Subscribe(resetPasswordResult =>
            {
                resetPasswordResult.IfSuccess(() => { registrationModal.ShowResetPasswordWasSent(GetView().ShowEmailInput); });
                resetPasswordResult.IfRecentlyRestarted(() =>
                    { registrationModal.ShowInvalidResetPassword(GetView().ShowEmailInput); });
            });
        }

        public void LogInWithFacebook()
        {
            loginWithFacebook().Subscribe(result =>
            {
                if (result.Result == LoginWithFacebook.Result.Success)
                {
                    PresentDashboard();
                }
            });
        }
    }
}
