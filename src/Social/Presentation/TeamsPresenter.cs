/*
 * Presents the teams screen in the dock and decides whether a life request may be made. The
 * constructor wraps the inventory's lives count and limit in delegates. It also assigns
 * OnItemRequest to the item request starter, so the starter's RequestItem asks this presenter on
 * each request. A request is allowed only while lives are below the limit; otherwise the view
 * shows a full-lives toast and false is returned.
 */
using System;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Social.UnityDelivery.Views;
using Garvotor.Fenix.Social.Core;
using Garvotor.Utilities.Rx;
using UniRx;

namespace Garvotor.Fenix.Social.Presentation {
  public class TeamsPresenter : Hideable {
    private readonly LazyInit<TeamsView> view;
    private readonly DockWidgetPresenter dockWidgetPresenter;
    private readonly Disposer subscriptions = Disposer.Create();
    private readonly System.Func<int> getLives;
    private readonly System.Func<int> getLivesLimit;
    private readonly System.Func<bool> isTeamUserLevelEnabled;
    private readonly Garvotor.Translation.Translator translator;

    protected TeamsPresenter() {}
    public TeamsPresenter(
      LazyInit<TeamsView> view, 
      DockWidgetPresenter dockWidgetPresenter, 
      Garvotor.Fenix.Inventory.Core.Domain.InventoryService inventoryService, 
      ItemRequestStarter itemRequestStarter) {
      this.view = view;
      this.dockWidgetPresenter = dockWidgetPresenter;
      this.getLives = () => inventoryService.Get(Garvotor.Fenix.Inventory.Core.Domain.Currency.Lives);
      this.getLivesLimit = inventoryService.GetLivesLimit;
      itemRequestStarter.OnItemRequest = OnItemRequest;
    }

    public virtual void Present() {
      dockWidgetPresenter.Present(DockLocation.Teams);
      GetView().Show();
    }

    public void PresentItemRequest() {
      Present();
      // Present runs first, so the dock and view are shown before switching to the item request
      // tab.
      GetView().ShowItemRequestTab();
    }

    private IObservable<bool> OnItemRequest() {
      if (CanRequestItem()) {
        return Observable.Return(true);
      } else {
        GetView().ShowFullLivesToast();
        return Observable.Return(false);
      }
    }

    private bool CanRequestItem() {
      // For example, 3 lives with a limit of 5 allows a request; 5 of 5 does not.
      bool canRequestItem = this.getLives.Invoke() < this.getLivesLimit.Invoke();
      return canRequestItem;
    }

    public virtual void Hide() {
      // The dock is hidden only when the view has already been created.
      if (view.IsInstantiated()) {
        GetView().Hide();
        dockWidgetPresenter.Hide();
      }

      subscriptions.Dispose();
    }

    private TeamsView GetView() {
      return view.Get();
    }

    public Type GetViewType() {
      return typeof(TeamsView);
    }
  }
}
