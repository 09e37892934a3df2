/*
 * Turns a MainFeatures value into its string key through a fixed two-entry map that is built once.
 */
using Garvotor.Collections;
using Functional.Maybe;

namespace Garvotor.Fenix.Inventory.Core.Actions.Messages
{
    public static class MainFeaturesMapper
    {
        private static readonly Map<MainFeatures, string> features = Map.Of
        (
            Entry.Create(MainFeatures.Missions, "missions"),
            Entry.Create(MainFeatures.StreaksMode, "streaks_mode")
        );

        public static string MapToValue(MainFeatures feature)
        {
            // A feature without an entry in the map yields string.Empty instead of failing.
            return features.Get(feature).OrElse(string.Empty);
        }
    }
}
