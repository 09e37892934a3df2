/*
 * Decides whether the player can start with a life. The result is true when the lives feature is
 * off, when the player has infinite lives, or when the inventory has enough for one life.
 */
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;

namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public class HasEnoughLives
    {
        private readonly InventoryService inventoryService;
        private readonly FeatureChecker featureChecker;

        protected HasEnoughLives()
        {
        }

        public HasEnoughLives(InventoryService inventoryService, FeatureChecker featureChecker)
        {
            this.inventoryService = inventoryService;
            this.featureChecker = featureChecker;
        }

        public virtual bool Execute()
        {
            var hasEnough = inventoryService.HasInfiniteLives()
                            || inventoryService.HasEnough(Currency.Lives, 1);
            // Example: feature off -> true whatever the stock; feature on, lives not infinite and
            // HasEnough false -> false. The inventory checks run before the feature check.
            return !featureChecker.IsLivesEnabled() || hasEnough;
        }
    }
}
