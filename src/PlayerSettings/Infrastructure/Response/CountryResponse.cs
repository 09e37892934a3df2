using Newtonsoft.Json;

namespace Garvotor.Fenix.PlayerSettings.Infrastructure.Response
{
    /// <summary>
    /// A missing or null "country" reads as an empty code.
    /// </summary>
    public class CountryResponse
    {
        [JsonProperty("country")]
        public string country;

        public static string Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<CountryResponse>(json).country ?? string.Empty;
        }
    }
}
