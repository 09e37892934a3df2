/*
 * Shows the first screen a player sees, offering email or Facebook sign-in. Present opens the
 * terms-and-conditions modal, shows the view in the current application language and logs a
 * landing metric. The view's events then lead either to the authentication screen or to a Facebook
 * login that goes home through LandingNavigator when it succeeds.
 */
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Actions;
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Garvotor.Fenix.Authentication.UnityDelivery.Views;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.TermsAndConditions.Presentation;
using UniRx;
using LoaderPresenter = Garvotor.Fenix.Loader.Presentation.Loader;

namespace Garvotor.Fenix.Authentication.Presentation
{
    public class LandingPresenter : Hideable
    {
        private readonly TermsAndConditionsModalPresenter termsAndConditionsModalPresenter;
        private readonly LazyInit<LandingView> view;
        private readonly LoaderView loader;
        private readonly Shared.Infrastructure.Metrics metrics;
        private readonly Func<IObservable<LoginWithFacebookResult>> loginWithFacebook;
        private readonly LandingNavigator landingNavigator;
        private readonly ApplicationLanguage applicationLanguage;

        protected LandingPresenter()
        {
        }

        public LandingPresenter(TermsAndConditionsModalPresenter termsAndConditionsModalPresenter,
            LoginWithFacebook loginWithFacebookAction,
            LazyInit<LandingView> view,
            LoaderView loader,
            Shared.Infrastructure.Metrics metrics,
            LandingNavigator landingNavigator,
            ApplicationLanguage applicationLanguage)
        {
            this.termsAndConditionsModalPresenter = termsAndConditionsModalPresenter;
            this.view = view;
            this.loader = loader;
            this.metrics = metrics;
            this.landingNavigator = landingNavigator;
            this.applicationLanguage = applicationLanguage;
            // Only the Execute method group is kept; the loader wrapper is applied at call time in
            // LogInWithFacebook, not here.
            loginWithFacebook = loginWithFacebookAction.Execute;
        }
        
        private LandingView GetView()
        {
            return view.Get(landingView =>
            {
                landingView.OnLogInWithEmailRequested += PresentAuthentication;
                landingView.OnLogInWithFacebook += LogInWithFacebook;
            });
        }
        
        public void LogInWithFacebook()
        {
            // The metric is logged with true for Facebook before the result is known, so every
            // attempt is counted whatever its outcome; PresentAuthentication logs false for the
            // email path.
            metrics.LandingLogIn(true);
            LoaderPresenter.ShowLoading(loginWithFacebook(), loader).Subscribe(loginWithFacebookResult =>
            {
                // Only a Success result navigates home; any other result leaves the landing screen
                // as it is.
                if (loginWithFacebookResult.Result == LoginWithFacebook.Result.Success)
                {
                    PresentHome();
                }
            });
        }

        public virtual void Present()
        {
            termsAndConditionsModalPresenter.Present();
            GetView().Show(applicationLanguage.Get());
            metrics.ShowLanding();
        }

        private void PresentHome()
        {
            landingNavigator.GoToHome();
        }

        private void PresentAuthentication()
        {
            landingNavigator.GoToAuthentication();
            metrics.LandingLogIn(false);
        }

        public void Hide()
        {
            // Hide only calls GetView when the view already exists.
            if (view.IsInstantiated())
            {
                GetView().Hide();
            }
        }

        public Type GetViewType()
        {
            return typeof(LandingView);
        }
    }
}
