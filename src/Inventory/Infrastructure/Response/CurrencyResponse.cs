/*
 * One currency's JSON amount; NoAmount supplies the zero fallback used for missing entries.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Inventory.Infrastructure.Response
{
	public class CurrencyResponse
	{
		[JsonProperty("amount")]
		public int amount;

		public static CurrencyResponse NoAmount()
		{
			return new CurrencyResponse
			{
				amount = 0
			};
		}
	}
}
