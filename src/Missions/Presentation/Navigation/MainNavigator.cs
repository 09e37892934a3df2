using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using UniRx;

namespace Garvotor.Fenix.Missions.Presentation.Navigation
{
    /// <summary>
    /// Leaves the missions and collections screens for home.
    /// </summary>
    public class MainNavigator
    {
        private readonly Navigator navigator;

        protected MainNavigator()
        {
        }

        public MainNavigator(Navigator navigator)
        {
            this.navigator = navigator;
        }

        public virtual void OnGoBack()
        {
            navigator.Navigate<HomePresenter>(presenter => presenter.Present()).Subscribe();
        }
    }
}
