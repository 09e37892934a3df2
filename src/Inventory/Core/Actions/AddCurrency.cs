/*
 * Adds any currency to the inventory and reports the gain to metrics, together with the resulting
 * balance and a reason from Concept.
 */
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public class AddCurrency
    {
        public enum Concept
        {
            WonGame,
            Missions,
            InitialStock,
            Collection,
            PaidToRefill,
            Shop,
            LevelUp,
            ClaimedItemRequest,
            Minishop
        }

        private readonly InventoryService inventoryService;
        private readonly Metrics metrics;

        protected AddCurrency()
        {
        }

        public AddCurrency(InventoryService inventoryService, Metrics metrics)
        {
            this.inventoryService = inventoryService;
            this.metrics = metrics;
        }

        public virtual void Execute(Currency currency, int amount, Concept concept)
        {
            inventoryService.Add(currency, amount);
            // Get runs after Add, so metrics receives the balance that already includes this gain;
            // e.g. a balance of 10 plus an amount of 5 reports amount 5 and balance 15.
            metrics.CurrencyEarned(currency, amount, inventoryService.Get(currency), concept);
        }
    }
}
