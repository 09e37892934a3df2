/*
 * Lives amount plus an infinite flag; an explicit null flag is ignored and stays false.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Inventory.Infrastructure.Response
{
	public class LivesResponse : CurrencyResponse
	{
		[JsonProperty("infinite", NullValueHandling = NullValueHandling.Ignore)]
		public bool infinite;
	}
}
