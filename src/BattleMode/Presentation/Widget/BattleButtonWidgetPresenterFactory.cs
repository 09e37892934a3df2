/*
 * Holds the dependencies shared by every battle button presenter and builds one presenter per
 * widget on request. Create combines them with the widget and the caller's Disposer. Presenters
 * built from one factory therefore share the same navigator, loader, refresh action and services,
 * but their subscriptions stay with whoever owns each widget.
 */
using Garvotor.Fenix.Inventory.Presentation;
using Garvotor.Fenix.Minishop.Presentation;

using Garvotor.Fenix.BattleMode.Core.Actions;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;

namespace Garvotor.Fenix.BattleMode.Presentation.Widget
{
    public class BattleButtonWidgetPresenterFactory
    {
        private readonly FeatureChecker featureChecker;
        private readonly LoaderView willyLoader;
        private readonly LoaderView spinnerLoader;
        private readonly BattleButtonWidgetNavigator navigator;
        private readonly RefreshBattle refreshBattle;
        private readonly SoundPlayer soundPlayer;
        private readonly BannerService bannerService;
        private readonly Translator translator;
        private readonly Metrics metrics;

        protected BattleButtonWidgetPresenterFactory()
        {
        }

        /// <summary>
        /// Only stores the arguments; nothing is touched until Create.
        /// </summary>
        public BattleButtonWidgetPresenterFactory(FeatureChecker featureChecker, LoaderView willyLoader,
            LoaderView spinnerLoader, BattleButtonWidgetNavigator navigator, RefreshBattle refreshBattle,
            SoundPlayer soundPlayer, BannerService bannerService, Translator translator,
            Metrics metrics)
        {
            this.featureChecker = featureChecker;
            this.willyLoader = willyLoader;
            this.spinnerLoader = spinnerLoader;
            this.navigator = navigator;
            this.refreshBattle = refreshBattle;
            this.soundPlayer = soundPlayer;
            this.bannerService = bannerService;
            this.translator = translator;
            this.metrics = metrics;
        }

        /// <summary>
        /// Builds a new presenter on each call, and its constructor binds the widget's click at
        /// once. If Create is called twice for one widget, a single click runs OnClick on both
        /// presenters.
        /// </summary>
        public virtual BattleButtonWidgetPresenter Create(BattleButtonWidget widget, Disposer subscriptions)
        {
            return new BattleButtonWidgetPresenter(widget, featureChecker, willyLoader, subscriptions, navigator,
                refreshBattle, soundPlayer, translator, bannerService, metrics);
        }
    }
}
