/*
 * Shows and hides the ranking screen. Present opens the view on the players tab, then fetches the
 * user's location while a loader is shown and passes it to the social module. When that fetch
 * completes, it shows the popup container and refreshes the view. Hide closes the view if it
 * exists, disposes pending subscriptions and hides the popup container. The view's close event
 * runs Hide before navigating home.
 */
using System;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Social.UnityDelivery.Views;
using Garvotor.Fenix.Social.Core;
using Garvotor.Fenix.Social.Core.Presentation.Navigation;
using Garvotor.Fenix.PlayerSettings.Core.Actions;
using Garvotor.Utilities.Rx;
using UniRx;
using Garvotor.Fenix.Loader.Presentation;

namespace Garvotor.Fenix.Social.Presentation {
  public class RankingPresenter : Hideable {
    private readonly LazyInit<RankingView> view;
    private readonly SocialModuleStarter socialModuleStarter;
    private readonly RetrieveUserLocation retrieveUserLocation;
    private readonly SocialModulePopupContainer popupContainer;
    private readonly RankingNavigator navigator;
    private readonly LoaderView loader;
    private readonly Disposer subscriptions;

    protected RankingPresenter() {}
    public RankingPresenter(LazyInit<RankingView> view, 
      SocialModuleStarter socialModuleStarter, 
      RetrieveUserLocation retrieveUserLocation,
      SocialModulePopupContainer popupContainer, 
      RankingNavigator navigator, 
      LoaderView loader) {
      this.view = view;
      this.socialModuleStarter = socialModuleStarter;
      this.retrieveUserLocation = retrieveUserLocation;
      this.popupContainer = popupContainer;
      this.navigator = navigator;
      this.loader = loader;
      this.subscriptions = Disposer.Create();
    }

    public virtual void Present() {
      var rankingView = GetView();
      rankingView.Show();
      rankingView.SelectPlayersTab();
      // SetUserLocation runs for each emitted location. The two completion steps run in order, and
      // only once the location stream completes, so an error skips the refresh.
      var disposable = retrieveUserLocation.Execute()
        .ShowLoading(loader)
        .Do(socialModuleStarter.SetUserLocation)
        .DoOnCompleted(popupContainer.SetOnFocusIn)
        .DoOnCompleted(rankingView.RefreshContent)
        .Subscribe();
      subscriptions.Add(disposable);
    }

    public virtual void Hide() {
      if (view.IsInstantiated()) {
        GetView().Hide();
      }
      // Disposing cancels a location fetch still in flight, so its completion steps do not run
      // after hiding.
      subscriptions.Dispose();
      popupContainer.SetOnFocusOut();
    }

    /// <summary>
    /// Hide runs first, so the view, subscriptions and popup container are released before home is
    /// presented.
    /// </summary>
    private void GoBackToHome() {
      Hide();
      navigator.OnBackToHome();
    }
    
    private RankingView GetView() {
      // GoBackToHome is hooked to the view's OnClose in the callback passed to the lazy view's
      // Get.
      return view.Get(instance => { instance.OnClose += GoBackToHome; });
    }

    public Type GetViewType() {
      return typeof(RankingView);
    }
  }
}
