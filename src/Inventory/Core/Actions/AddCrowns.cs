/*
 * Adds crowns to the inventory and reports the gain to metrics, tagged with the reason they were
 * earned.
 */
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public class AddCrowns
    {   
        private readonly InventoryService inventoryService;
        private readonly Metrics metrics;

        protected AddCrowns()
        {   
        }

        public AddCrowns(InventoryService inventoryService, Metrics metrics)
        {
            this.inventoryService = inventoryService;
            this.metrics = metrics;
        }

        /// <summary>
        /// Reason that metrics receives with each crown gain.
        /// </summary>
        public enum Concept
        {
            WonGame,
            WonCharacter,
            Missions,
            StreakMode
        }

        /// <summary>
        /// A call without an amount adds one crown; the same amount goes to both the inventory and
        /// metrics.
        /// </summary>
        public virtual void Execute(Concept concept, int amount = 1)
        {
            inventoryService.Add(Currency.Crowns, amount);    
            metrics.CrownsEarned(concept, amount);
        }
    }
}
