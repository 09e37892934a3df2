using Newtonsoft.Json;

namespace Garvotor.Fenix.Shop.Infrastructure.Response
{
    /// <summary>
    /// result is "confirmed", "already_applied", "invalid_receipt" or "receipt_used_by_other".
    /// </summary>
    public class PurchaseProductResponse
    {
        [JsonProperty("result")] public string result;

        public static PurchaseProductResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<PurchaseProductResponse>(json);
        }
    }
}
