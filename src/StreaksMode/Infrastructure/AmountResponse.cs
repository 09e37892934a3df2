/*
 * Holds the integer read from a JSON "amount" field.
 */
using Newtonsoft.Json;
namespace Garvotor.Fenix.StreaksMode.Infrastructure
{
    public class AmountResponse
    {
        [JsonProperty("amount")]
        public int amount = default(int);
    }
}
