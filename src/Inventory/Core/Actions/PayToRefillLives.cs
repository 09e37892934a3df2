using System;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public class PayToRefillLives
    {
        private readonly AppSettingsService appSettingsService;
        private readonly InventoryGateway inventoryGateway;
        private readonly Action<int> addLives;
        private readonly Action<int> substractGolds;
        private readonly IObserver<Exception> errorPublisher;

        protected PayToRefillLives()
        {
        }

        public PayToRefillLives(AppSettingsService appSettingsService, InventoryGateway inventoryGateway,
            AddCurrency addCurrency, SubstractCurrency substractCurrency, IObserver<Exception> errorPublisher)
        {
            this.appSettingsService = appSettingsService;
            this.inventoryGateway = inventoryGateway;
            this.errorPublisher = errorPublisher;
            this.addLives = (amount) =>
            {
                addCurrency.Execute(Currency.Lives, amount, AddCurrency.Concept.PaidToRefill);
            };
            this.substractGolds = (amount) =>
                substractCurrency.Execute(Currency.Gold, amount, SubstractedAt.PaidToRefill);
        }

        /// <summary>
        /// Reads the refill cost from app settings before the request, so a settings change
        /// mid-call does not affect this purchase.
        /// </summary>
        public virtual IObservable<Unit> Execute()
        {
            var config = appSettingsService.Get().PayToRefillLives;

            return inventoryGateway.GetInventory()
                .SelectMany(inventory =>
                {
                    // Local balances change before the server call, so the UI updates at once. If
                    // the server call fails, the local changes stay and the error goes to
                    // errorPublisher. Adds Limit lives on top of the current amount, not up to the
                    // limit.
                    // Throws NotEnoughCurrencyException when gold is below the cost, which aborts
                    // the chain before lives are added and the server is called.
                    substractGolds(config.Cost);
                    addLives(inventory.Lives.Limit);
                    return inventoryGateway.PayToRefillLives(config);
                })
                .AsUnitObservable()
                .PublishError(errorPublisher);
        }
    }
}
