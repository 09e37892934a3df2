/*
 * Holds one "consumables" feature entry: a consumable name and the level enabling it.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
    public class ConsumableFeatureResponse
    {
        [JsonProperty("consumable")]
        public string Consumable;
        [JsonProperty("enable_at_level")]
        public int EnableAtLevel;
    }
}
