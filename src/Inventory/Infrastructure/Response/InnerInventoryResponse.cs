/*
 * Per-item section of the inventory JSON. Because nulls are ignored, an explicit null and a
 * missing key both leave a field null, which InventoryResponse then reads as an amount of zero.
 * Lives use LivesResponse under the "live" key so they also carry the infinite flag.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Inventory.Infrastructure.Response
{
	public class InnerInventoryResponse
	{

		[JsonProperty("gold", NullValueHandling = NullValueHandling.Ignore)]
		public CurrencyResponse gold;

		[JsonProperty("live", NullValueHandling = NullValueHandling.Ignore)]
		public LivesResponse lives;

		[JsonProperty("bomb", NullValueHandling = NullValueHandling.Ignore)]
		public CurrencyResponse bombs;

		[JsonProperty("skip", NullValueHandling = NullValueHandling.Ignore)]
		public CurrencyResponse skips;

		[JsonProperty("double_guess", NullValueHandling = NullValueHandling.Ignore)]
		public CurrencyResponse doubleGuesses;

		[JsonProperty("extra_time", NullValueHandling = NullValueHandling.Ignore)]
		public CurrencyResponse extraTimes;
	}	
}
