/*
 * Holds the dependencies shared by shop presenters and builds a ShopWidgetPresenter for a given
 * ShopWidget. The factory keeps no widget or presenter itself, so each call yields an independent
 * presenter.
 */
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shop.Infrastructure;
using Garvotor.Fenix.Shop.Presentation.Modal;
using Garvotor.Fenix.Shop.Services;
using Garvotor.Translation;

namespace Garvotor.Fenix.Shop.Presentation
{
    public class ShopWidgetPresenterFactory
    {
        private readonly FeatureChecker featureChecker;
        private readonly Metrics metrics;
        private readonly PurchaseModal purchaseModal;
        private readonly ShopService shopService;
        private readonly LoaderView loaderView;
        private readonly Translator translator;

        private readonly VipPassSubscriptionChecker vipPassSubscriptionChecker;

        /// <summary>
        /// Leaves every dependency null and can be called only by subclasses. Create on such an
        /// instance would pass nulls into the presenter, which throws when it dereferences the
        /// checker in its constructor.
        /// </summary>
        protected ShopWidgetPresenterFactory()
        {
        }

        public ShopWidgetPresenterFactory(ShopService shopService, Translator translator, LoaderView loaderView,
            PurchaseModal purchaseModal, VipPassSubscriptionChecker vipPassSubscriptionChecker,
            FeatureChecker featureChecker, Metrics metrics)
        {
            this.shopService = shopService;
            this.translator = translator;
            this.loaderView = loaderView;
            this.purchaseModal = purchaseModal;
            this.vipPassSubscriptionChecker = vipPassSubscriptionChecker;
            this.featureChecker = featureChecker;
            this.metrics = metrics;
        }

        /// <summary>
        /// Each presenter attaches its own handlers to the widget's events in its constructor.
        /// Creating two presenters for one widget leaves both sets attached.
        /// </summary>
        public virtual ShopWidgetPresenter Create(ShopWidget shopScreenView)
        {
            return new ShopWidgetPresenter(shopScreenView, shopService, translator, loaderView, purchaseModal,
                vipPassSubscriptionChecker,
                featureChecker, metrics);
        }
    }
}
