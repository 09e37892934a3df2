/*
 * Navigates back to the home screen by asking the navigator for HomePresenter and calling Present
 * on it. The navigation observable is subscribed without any result handlers.
 */
using Garvotor.Fenix.Shared.Presentation.Navigation;
using Garvotor.Fenix.Home.Presentation;
using UniRx;

namespace Garvotor.Fenix.Social.Core.Presentation.Navigation {
  public class RankingNavigator {
    private readonly Navigator navigator;
    
    protected RankingNavigator() {}
    public RankingNavigator(Navigator navigator) {
      this.navigator = navigator;
    }

    public virtual void OnBackToHome() {
      navigator.Navigate<HomePresenter>(presenter => {
        presenter.Present();
      }).Subscribe();
    }
  }
}
