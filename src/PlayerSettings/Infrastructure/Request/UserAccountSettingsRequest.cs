using Newtonsoft.Json;

namespace Garvotor.Fenix.PlayerSettings.Infrastructure.Request
{
    /// <summary>
    /// A null password is left out of the JSON, which leaves the password unchanged.
    /// </summary>
    public class UserAccountSettingsRequest
    {
        [JsonProperty("username")]
        public string username;

        [JsonProperty("password", NullValueHandling = NullValueHandling.Ignore)]
        public string password;

        [JsonProperty("country")]
        public string country;
    }
}
