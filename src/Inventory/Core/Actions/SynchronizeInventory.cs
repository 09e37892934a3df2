/*
 * Pulls the full inventory from the gateway and copies it into local state. Each currency balance
 * goes into InventoryService, with a matching metrics balance. Refill timing goes to
 * LivesRefillService, and the features and the lives record go to InventoryService. Nothing runs
 * until the returned observable is subscribed. Failures from the fetch or the copy pass through
 * PublishError with errorPublisher.
 */
using System;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public class SynchronizeInventory
    {
        private readonly InventoryGateway inventoryGateway;
        private readonly InventoryService inventoryService;
        private readonly LivesRefillService livesRefillService;
        private readonly Metrics metrics;
        private readonly IObserver<Exception> errorPublisher;

        protected SynchronizeInventory()
        {
        }

        public SynchronizeInventory(InventoryGateway inventoryGateway, InventoryService inventoryService,
            LivesRefillService livesRefillService, Metrics metrics, IObserver<Exception> errorPublisher)
        {
            this.inventoryGateway = inventoryGateway;
            this.inventoryService = inventoryService;
            this.livesRefillService = livesRefillService;
            this.metrics = metrics;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<Unit> Execute()
        {
            return inventoryGateway
                .GetInventory()
                .Do(inventory =>
                {
                    // Each Set throws on a negative balance and emits InventoryHasChanged, so
                    // listeners fire once per currency here; a throw stops the copies that come
                    // after it.
                    inventoryService.Set(Currency.Gold, inventory.Gold);
                    metrics.SetCurrencyBalance(Currency.Gold, inventory.Gold);

                    inventoryService.Set(Currency.Lives, inventory.Lives.Amount);
                    metrics.SetCurrencyBalance(Currency.Lives, inventory.Lives.Amount);

                    inventoryService.Set(Currency.Bombs, inventory.Bombs);
                    metrics.SetCurrencyBalance(Currency.Bombs, inventory.Bombs);

                    inventoryService.Set(Currency.Skips, inventory.Skips);
                    metrics.SetCurrencyBalance(Currency.Skips, inventory.Skips);

                    inventoryService.Set(Currency.DoubleGuesses, inventory.DoubleGuesses);
                    metrics.SetCurrencyBalance(Currency.DoubleGuesses, inventory.DoubleGuesses);

                    inventoryService.Set(Currency.ExtraTimes, inventory.ExtraTimes);
                    metrics.SetCurrencyBalance(Currency.ExtraTimes, inventory.ExtraTimes);

                    // Called before SetInventoryLives, so while it runs InventoryService still
                    // holds the previous lives record, including the old Unlimited flag.
                    livesRefillService.SetRefillData(inventory.Lives.Amount, inventory.Lives.Limit, inventory.SecondsBetweenLifeRefills,
                        inventory.SecondsUntilLifeRefill);

                    inventoryService.Set(inventory.Features);

                    // Last step: from here on, HasInfiniteLives and GetLivesLimit reflect the
                    // server data, and one more change event is emitted.
                    inventoryService.SetInventoryLives(inventory.Lives);
                })
                .AsUnitObservable()
                .PublishError(errorPublisher);
        }
    }
}
