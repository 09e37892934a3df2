/*
 * Builds the lives counter presenter for a given view, handing it the currency lookup action, the
 * refill service and the caller's disposer.
 */
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;

namespace Garvotor.Fenix.Inventory.Core.Presentation
{
    public class LivesCounterWidgetFactory {

        private readonly GetCurrency getCurrencyAction;
        private readonly LivesRefillService livesRefillService;
        private readonly SynchronizeInventory synchronizeInventoryAction;
        private readonly Translator translator;

        protected LivesCounterWidgetFactory()
        {
        }

        /// <summary>
        /// The dependencies are stored once and shared by every presenter this factory creates.
        /// </summary>
        public LivesCounterWidgetFactory(GetCurrency getCurrencyAction, LivesRefillService livesRefillService,
            SynchronizeInventory synchronizeInventoryAction, Translator translator)
        {
            this.getCurrencyAction = getCurrencyAction;
            this.livesRefillService = livesRefillService;
            this.synchronizeInventoryAction = synchronizeInventoryAction;
            this.translator = translator;
        }

        public virtual LivesCounterWidgetPresenter Create(LivesCounterWidget view, Disposer disposer)
        {
            // The view receives the translator before the presenter is built, so it is already set
            // up when the presenter gets it.
            view.SetUp(translator);
            return new LivesCounterWidgetPresenter(view, getCurrencyAction, livesRefillService, disposer);
        }
    }
}
