using System;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shop.UnityDelivery;
using UniRx;

namespace Garvotor.Fenix.Shop.Presentation
{
    /// <summary>
    /// The shop as a popup over the current screen. The popup and its one shop widget are built on
    /// the first Present; the close button hides it and fires OnClose.
    /// </summary>
    public class ShopPopupPresenter : Hideable
    {
        private readonly LazyInit<UnityShopPopupView> view;
        private readonly ShopWidgetPresenterFactory shopWidgetPresenterFactory;
        private readonly ISubject<Unit> onClose = new Subject<Unit>();
        private ShopWidgetPresenter shopWidgetPresenter;

        protected ShopPopupPresenter()
        {
        }

        public ShopPopupPresenter(LazyInit<UnityShopPopupView> view, ShopWidgetPresenterFactory shopWidgetPresenterFactory)
        {
            this.view = view;
            this.shopWidgetPresenterFactory = shopWidgetPresenterFactory;
        }

        /// <summary>
        /// Emits once, the next time the player closes the popup.
        /// </summary>
        public IObservable<Unit> OnClose => onClose.First();

        public virtual void Present(ShopLocation location, bool showSubscriptions = true,
            bool showNotEnoughGoldTitle = true)
        {
            GetView().Show(showNotEnoughGoldTitle);
            shopWidgetPresenter.Present(location, showSubscriptions);
        }

        public virtual void Hide()
        {
            if (!view.IsInstantiated())
            {
                return;
            }

            GetView().Hide();
            shopWidgetPresenter.Hide();
        }

        private UnityShopPopupView GetView()
        {
            return view.Get(popup =>
            {
                popup.OnClose.Subscribe(_ =>
                {
                    Hide();
                    onClose.OnNext(Unit.Default);
                });
                shopWidgetPresenter = shopWidgetPresenterFactory.Create(popup.GenerateShop());
            });
        }

        public Type GetViewType()
        {
            return typeof(UnityShopPopupView);
        }
    }
}
