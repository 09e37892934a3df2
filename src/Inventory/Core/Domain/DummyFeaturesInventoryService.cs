/*
 * Feature checker that reports every consumable as enabled and both main features as enabled from
 * level 0, without reading settings or server data.
 */
using Garvotor.Fenix.Inventory.Core.Actions;

namespace Garvotor.Fenix.Inventory.Core.Domain
{
    public class DummyFeaturesInventoryService : FeaturesService
    {
        public bool IsBombEnabled()
        {
            return true;
        }

        public bool IsDoubleGuessEnabled()
        {
            return true;
        }

        public bool IsSkipQuestionEnabled()
        {
            return true;
        }

        public bool IsExtraTimeEnabled()
        {
            return true;
        }

        public MainFeature MissionFeature()
        {
            return new MainFeature(true, 0);
        }

        public MainFeature StreakModeFeature()
        {
            return new MainFeature(true, 0);
        }
    }
}
