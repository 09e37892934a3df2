/*
 * JSON body that wraps a consumable request under the "consumable" key.
 */
using Garvotor.Fenix.PowerUps.Infraestructure.Request;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Inventory.Infrastructure.Request
{
	public class PayToRefillLivesRequest
	{
		[JsonProperty("consumable")]
		public ConsumableRequest consumableRequest;
	}
}
