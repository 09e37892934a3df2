/*
 * Present opens the dock on its shop entry, shows the screen, presents the shop widget with
 * subscriptions and fills the stock bar, which then refreshes on each inventory change until Hide.
 * Hide ends that subscription first and hides the views only if the screen was ever built.
 */
using System;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shop.UnityDelivery;
using Garvotor.Utilities.Rx;
using UniRx;

namespace Garvotor.Fenix.Shop.Presentation
{
    /// <summary>
    /// The dock's shop tab: the shop widget with subscriptions, above a stock bar kept in step with
    /// the inventory while the screen shows.
    /// </summary>
    public class ShopScreenPresenter : Hideable
    {
        private readonly LazyInit<UnityShopScreenView> view;
        private readonly ShopWidgetPresenterFactory shopWidgetPresenterFactory;
        private readonly DockWidgetPresenter dockWidgetPresenter;
        private readonly InventoryService inventoryService;
        /// <summary>
        /// Holds the inventory subscription between Present and Hide.
        /// </summary>
        private readonly Disposer subscriptions = Disposer.Create();
        private ShopWidgetPresenter shopWidgetPresenter;

        protected ShopScreenPresenter()
        {
        }

        public ShopScreenPresenter(LazyInit<UnityShopScreenView> view, ShopWidgetPresenterFactory shopWidgetPresenterFactory,
            DockWidgetPresenter dockWidgetPresenter, InventoryService inventoryService)
        {
            this.view = view;
            this.shopWidgetPresenterFactory = shopWidgetPresenterFactory;
            this.dockWidgetPresenter = dockWidgetPresenter;
            this.inventoryService = inventoryService;
        }

        public virtual void Present()
        {
            dockWidgetPresenter.Present(DockLocation.Shop);
            // Must come before the shop widget is used, since building the view is what sets
            // shopWidgetPresenter.
            GetView().Show();
            shopWidgetPresenter.Present(ShopLocation.ShopScreen, true);
            UpdateStockBar();
            // Subscribed after the first fill, so the bar shows current stock at once and then
            // follows each change.
            subscriptions.Add(inventoryService.InventoryHasChanged.Subscribe(_ => UpdateStockBar()));
        }

        private void UpdateStockBar()
        {
            GetView().UpdateStockBar(inventoryService.Get(Currency.ExtraTimes), inventoryService.Get(Currency.Bombs),
                inventoryService.Get(Currency.Skips), inventoryService.Get(Currency.DoubleGuesses),
                inventoryService.Get(Currency.Gold));
        }

        public virtual void Hide()
        {
            // Disposed before the instantiation check so the subscription ends even when Hide
            // returns early.
            subscriptions.Dispose();
            // Hide before any Present finds no view and leaves the dock untouched.
            if (!view.IsInstantiated())
            {
                return;
            }

            GetView().Hide();
            shopWidgetPresenter.Hide();
            dockWidgetPresenter.Hide();
        }

        private UnityShopScreenView GetView()
        {
            // shopWidgetPresenter is assigned only here, from the shop the screen generates.
            return view.Get(screen => { shopWidgetPresenter = shopWidgetPresenterFactory.Create(screen.GenerateShop()); });
        }

        public Type GetViewType()
        {
            return typeof(UnityShopScreenView);
        }
    }
}
