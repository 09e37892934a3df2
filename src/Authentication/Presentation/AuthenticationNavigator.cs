/*
 * Sends the app to the home or landing screen by asking Navigator for that presenter and calling
 * Present; each navigation observable is subscribed at once and its subscription discarded, so
 * neither result nor error is seen by callers.
 */
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using UniRx;

namespace Garvotor.Fenix.Authentication.Presentation
{
    public class AuthenticationNavigator
    {
        private readonly Navigator navigator;

        protected AuthenticationNavigator() { }

        public AuthenticationNavigator(Navigator navigator)
        {
            this.navigator = navigator;
        }

        public virtual void GoToHome()
        {
            navigator.Navigate<HomePresenter>(presenter => presenter.Present()).Subscribe();
        }

        public virtual void GoToLanding()
        {
            navigator.Navigate<LandingPresenter>(presenter => presenter.Present()).Subscribe();
        }
    }
}
