/*
 * Moves between the home, authentication and landing screens by asking the shared Navigator for a
 * presenter type and calling its Present once reached. Each method subscribes with no handlers, so
 * navigation results are not observed here.
 */
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using UniRx;

namespace Garvotor.Fenix.Authentication.Presentation
{
    public class LandingNavigator
    {
        private readonly Navigator navigator;

        protected LandingNavigator()
        {
        }

        public LandingNavigator(Navigator navigator)
        {
            this.navigator = navigator;
        }

        public virtual void GoToHome()
        {
            navigator.Navigate<HomePresenter>(presenter => { presenter.Present(); }).Subscribe();
        }

        public virtual void GoToAuthentication()
        {
            navigator.Navigate<AuthenticationPresenter>(presenter => { presenter.Present(); }).Subscribe();
        }

        public virtual void GoToLanding()
        {
            navigator.Navigate<LandingPresenter>(presenter => { presenter.Present(); }).Subscribe();
        }
    }
}
