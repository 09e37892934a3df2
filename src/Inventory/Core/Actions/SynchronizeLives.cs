/*
 * Refreshes only lives. It fetches the inventory, overwrites the local lives balance and lives
 * record, updates the metrics balance and resets the refill timing. LivesRefillService runs it
 * when a refill timer expires and after a life is spent from full. Each run feeds SetRefillData,
 * which arms the next timer.
 */
using System;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public class SynchronizeLives
    {
        private readonly InventoryGateway inventoryGateway;
        private readonly InventoryService inventoryService;
        private readonly LivesRefillService livesRefillService;
        private readonly Metrics metrics;
        private readonly IObserver<Exception> errorPublisher;

        protected SynchronizeLives()
        {
        }

        public SynchronizeLives(InventoryGateway inventoryGateway, InventoryService inventoryService,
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
                    inventoryService.Set(Currency.Lives, inventory.Lives.Amount);
                    // Stored before SetRefillData, unlike in the full sync, so the lives record
                    // and Unlimited flag are already updated when SetRefillData runs and raises
                    // OnLivesRefill.
                    inventoryService.SetInventoryLives(inventory.Lives);
                    metrics.SetCurrencyBalance(Currency.Lives, inventory.Lives.Amount);
                    livesRefillService.SetRefillData(inventory.Lives.Amount, inventory.Lives.Limit, inventory.SecondsBetweenLifeRefills,
                        inventory.SecondsUntilLifeRefill);
                })
                .AsUnitObservable()
                .PublishError(errorPublisher);
        }
    }
}
