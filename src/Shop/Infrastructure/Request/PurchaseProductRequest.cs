using Newtonsoft.Json;

namespace Garvotor.Fenix.Shop.Infrastructure.Request
{
    /// <summary>
    /// Body of a consumable purchase: the product bought and the store receipt that proves it.
    /// </summary>
    public class PurchaseProductRequest
    {
        [JsonProperty("product_id")] public string productId;

        [JsonProperty("receipt")] public string receipt;

        public PurchaseProductRequest(string productId, string receipt)
        {
            this.productId = productId;
            this.receipt = receipt;
        }
    }
}
