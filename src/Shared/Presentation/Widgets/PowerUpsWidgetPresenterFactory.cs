/*
 * Holds the currency, pricing and feature services and builds a new PowerUpsWidgetPresenter for
 * each view passed to Create. Each widget therefore gets its own presenter and listener set.
 */
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;

namespace Garvotor.Fenix.Shared.Presentation.Widgets
{
    public class PowerUpsWidgetPresenterFactory
    {
        private readonly GetCurrency getCurrencyAction;
        private readonly PowerUpService powerUpService;
        private readonly FeaturesService featuresService;

        protected PowerUpsWidgetPresenterFactory() { }

        public PowerUpsWidgetPresenterFactory(GetCurrency getCurrencyAction, PowerUpService powerUpService, FeaturesService featuresService)
        {
            this.getCurrencyAction = getCurrencyAction;
            this.powerUpService = powerUpService;
            this.featuresService = featuresService;
        }

        /// <summary>
        /// Virtual; each call returns a distinct presenter that shares these same services.
        /// </summary>
        public virtual PowerUpsWidgetPresenter Create(PowerUpsWidget view)
        {
            return new PowerUpsWidgetPresenter(getCurrencyAction, view, powerUpService, featuresService);
        }
    }
}
