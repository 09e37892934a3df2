/*
 * Lives refill settings. When seconds_until_refill is absent, Json.NET populates -1 from
 * DefaultValue, and InventoryResponse treats that as no pending refill.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Inventory.Infrastructure.Response
{
	public class RefillResponse
	{		
		[JsonProperty("limit")]
		public int limit;
		
		[JsonProperty("seconds_between_refills")]
		public int secondsBetweenRefills;
		
		[DefaultValue(-1)]
		[JsonProperty("seconds_until_refill", DefaultValueHandling = DefaultValueHandling.Populate)]
		public int secondsUntilRefill;
	}
}
