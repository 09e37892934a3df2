using Newtonsoft.Json;

namespace Garvotor.Fenix.Shop.Infrastructure.Request
{
    /// <summary>
    /// Body of a subscription check; the subscription id goes in the URL.
    /// </summary>
    public class SubscriptionVerificationRequest
    {
        [JsonProperty("receipt")] public string receipt;

        public SubscriptionVerificationRequest(string receipt)
        {
            this.receipt = receipt;
        }
    }
}
