/*
 * Refill section holding the lives refill settings under "live".
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Inventory.Infrastructure.Response
{
	public class RefillsResponse
	{
		[JsonProperty("live", NullValueHandling = NullValueHandling.Ignore)]
		public RefillResponse lives;
	}
}
