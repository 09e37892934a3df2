/*
 * Holds one shared set of minishop dependencies (buy modal, popup presenter, exchange action,
 * services, loader, translator and metrics). It turns each widget view it is given into a new
 * MinishopWidgetPresenter wired to that set. The constructor only stores what it receives, and
 * Create does the wiring.
 */
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Minishop.Core.Actions;
using Garvotor.Fenix.Minishop.Core.Domain;
using Garvotor.Fenix.Minishop.UnityDelivery;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Translation;


namespace Garvotor.Fenix.Minishop.Presentation {
    public class MinishopWidgetPresenterFactory {

        private readonly ExchangeGold exchangeGold;
        private readonly LoaderView loader;
        private readonly MinishopService minishopService;
        private readonly FeaturesService featuresService;
        private readonly LazyInit<MinishopBuyModal> minishopBuyModal;
        private readonly ShopPopupPresenter shopPopupPresenter;
        private Metrics metrics;
        private Translator translator;

        /// <summary>
        /// Leaves every dependency null, so Create on an instance built this way passes nulls to
        /// the presenter unless a subclass overrides it.
        /// </summary>
        protected MinishopWidgetPresenterFactory() {
        }

        public MinishopWidgetPresenterFactory(
            LazyInit<MinishopBuyModal> theMinishopBuyModal,
            ShopPopupPresenter theShopPopupPresenter,
            ExchangeGold exchangeGoldAction,
            MinishopService theMinishopService,
            LoaderView aLoaderView,
            FeaturesService featuresService,
            Translator translator,
            Metrics theMetrics
        ) {
            metrics = theMetrics;
            this.minishopBuyModal = theMinishopBuyModal;
            this.shopPopupPresenter = theShopPopupPresenter;
            this.exchangeGold = exchangeGoldAction;
            this.minishopService = theMinishopService;
            this.loader = aLoaderView;
            this.featuresService = featuresService;
            this.translator = translator;
        }

        /// <summary>
        /// Each call builds a fresh presenter, so two views share the dependencies but never the
        /// presenter.
        /// </summary>
        public virtual MinishopWidgetPresenter Create(MinishopWidget view) {
            return new MinishopWidgetPresenter(view, minishopBuyModal, shopPopupPresenter, exchangeGold, minishopService,
                loader, featuresService, translator, metrics);
        }
    }
}
