/*
 * Holds one minishop trade entry: its cost, the currency string it is paid in, and the amount read
 * from the "quantity" key.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
	public class TradeableConsumableResponse
	{
		[JsonProperty("cost")]
		public int Cost;
		[JsonProperty("quantity")]
		public int Amount;
		[JsonProperty("currency")]
		public string Currency;
	}
}
