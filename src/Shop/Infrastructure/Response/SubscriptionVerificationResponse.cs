/*
 * Reads the server's subscription check; a body without is_valid leaves IsValid false.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Shop.Infrastructure.Response
{
    public class SubscriptionVerificationResponse
    {
        [JsonProperty("is_valid")] public bool IsValid;

        public static SubscriptionVerificationResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<SubscriptionVerificationResponse>(json);
        }
    }
}
