/*
 * Asks InventoryService.HasEnough whether the inventory covers the given amount of a currency and
 * returns its answer unchanged.
 */
using Garvotor.Fenix.Inventory.Core.Domain;

namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public class HasEnoughCurrency
    {
        private readonly InventoryService inventoryService;

        protected HasEnoughCurrency()
        {
        }

        public HasEnoughCurrency(InventoryService inventoryService)
        {
            this.inventoryService = inventoryService;
        }

        public virtual bool Execute(Currency currency, int amount)
        {
            return inventoryService.HasEnough(currency, amount);
        }
    }
}
