/*
 * Reads the current inventory amount of a single currency by delegating straight to
 * InventoryService.Get.
 */
using Garvotor.Fenix.Inventory.Core.Domain;

namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public class GetCurrency
    {
        private readonly InventoryService inventoryService;

        protected GetCurrency()
        {
        }

        public GetCurrency(InventoryService inventoryService)
        {
            this.inventoryService = inventoryService;
        }

        public virtual int Execute(Currency currency)
        {
            return inventoryService.Get(currency);
        }
    }
}
