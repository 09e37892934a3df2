/*
 * Reads a link reply's JSON into id, username and email through Newtonsoft; keys missing from the
 * JSON leave id at 0 and the strings null.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Response
{
    public class LinkResponse
    {
        [JsonProperty("id")]
        public long id;

        [JsonProperty("username")]
        public string userName;

        [JsonProperty("email")]
        public string email;

        public static LinkResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<LinkResponse>(json);
        }
    }
}
