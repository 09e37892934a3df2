/*
 * Feature flags from the inventory JSON as two string-to-string maps, "consumables" and "main",
 * which InventoryResponse turns into Features.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Inventory.Infrastructure.Response
{
	public class FeaturesResponse
	{
		[JsonProperty("consumables")]
		public Dictionary<string, string> consumables;
		
		[JsonProperty("main")]
		public Dictionary<string, string> main;
	}
}
