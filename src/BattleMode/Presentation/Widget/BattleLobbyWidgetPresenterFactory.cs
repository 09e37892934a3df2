/*
 * Holds what a battle lobby presenter needs and builds one presenter for each lobby widget. The
 * constructor sets only the start action, spinner, lives check, out-of-lives presenter, minishop
 * factory, translator and metrics, and Create passes these on.
 */
using Garvotor.Fenix.Inventory.Presentation;
using Garvotor.Fenix.Minishop.Presentation;

using Garvotor.Fenix.BattleMode.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;

namespace Garvotor.Fenix.BattleMode.Presentation.Widget
{
    public class BattleLobbyWidgetPresenterFactory
    {
        private readonly StartBattle startBattle;
        private readonly LoaderView spinnerLoader;
        private readonly HasEnoughLives hasEnoughLives;
        private readonly OutOfLivesPresenter outOfLivesPresenter;
        private readonly MinishopWidgetPresenterFactory minishopPresenterFactory;
        private readonly BannerService bannerService;
        private readonly BattleButtonWidgetNavigator navigator;
        private readonly SoundPlayer soundPlayer;
        private readonly Translator translator;
        private readonly Metrics metrics;

        protected BattleLobbyWidgetPresenterFactory()
        {
        }
        
        /// <summary>
        /// Only stores the arguments; no presenter or minishop exists until Create.
        /// </summary>
        public BattleLobbyWidgetPresenterFactory(StartBattle startBattle, 
            LoaderView spinnerLoader, 
            HasEnoughLives hasEnoughLives,
            OutOfLivesPresenter outOfLivesPresenter,
            MinishopWidgetPresenterFactory minishopPresenterFactory,
            Translator translator,
            Metrics metrics)
        {
            this.startBattle = startBattle;
            this.spinnerLoader = spinnerLoader;
            this.hasEnoughLives = hasEnoughLives;
            this.outOfLivesPresenter = outOfLivesPresenter;
            this.minishopPresenterFactory = minishopPresenterFactory;
            this.translator = translator;
            this.metrics = metrics;
        }

        /// <summary>
        /// Each call builds a new presenter whose constructor at once creates and presents a
        /// minishop for the widget and binds its play button. Create is therefore the moment the
        /// lobby's minishop first appears. The caller's Disposer keeps the presenter's start
        /// subscriptions.
        /// </summary>
        public virtual BattleLobbyWidgetPresenter Create(BattleLobbyWidget widget, Disposer subscriptions)
        {
            return new BattleLobbyWidgetPresenter(widget, startBattle, spinnerLoader, subscriptions, hasEnoughLives, outOfLivesPresenter, minishopPresenterFactory, translator, metrics);
        }
    }
}
