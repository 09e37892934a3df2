/*
 * Holds one "main" feature entry: a feature name and the level enabling it.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
    public class MainFeatureResponse
    {
        [JsonProperty("name")]
        public string Name;
        [JsonProperty("enable_at_level")]
        public int EnableAtLevel;
    }
}
