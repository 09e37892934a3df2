/*
 * Feature switch that records whether a main feature is on and the level at which it opens,
 * defaulting to enabled from level 0; only the constructor sets its properties.
 */
namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public class MainFeature
    {
        public MainFeature(bool enabled = true, int enabledAtLevel = 0)
        {
            Enabled = enabled;
            EnabledAtLevel = enabledAtLevel;
        }

        public bool Enabled { get; private set; }

        public int EnabledAtLevel { get; private set; }
    }
}
