/*
 * Deserializes the catalogue JSON with Json.NET and converts each entry into a domain product,
 * keeping their order.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shop.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Shop.Infrastructure.Response
{
    /// <summary>
    /// The product catalogue, in the order the shop lists it.
    /// </summary>
    public class ProductsResponse
    {
        [JsonProperty("products")] public List<ProductResponse> products;

        public static ProductsResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<ProductsResponse>(json);
        }

        public List<ProductDetails> ToProductDetails()
        {
            // A body without a products key leaves the list null, which gives an empty catalogue
            // instead of an exception.
            return products == null
                ? new List<ProductDetails>()
                : products.Select(product => product.ToProductDetails()).ToList();
        }
    }
}
