/*
 * Builds the JSON body that lists used consumables under "items". Each entry holds the mapper's
 * key for its currency and its amount.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static Garvotor.Fenix.Inventory.Core.ConsumablesRepository;
using Newtonsoft.Json;

namespace Garvotor.Fenix.PowerUps.Infraestructure.Request
{
	public class ConsumablesRequest
	{
		[JsonProperty("items")] public List<ConsumableRequest> Consumables;

		public static ConsumablesRequest ToConsumablesRequest(List<ConsumableUsed> consumablesUsed)
		{
			// Any currency the mapper does not know throws here and aborts the whole request.
			var mapper = new ConsumableMapper();
			var consumables = consumablesUsed
				.Select(consumable => new ConsumableRequest
				{
					Item = mapper.MapToKey(consumable.Currency),
					Amount = consumable.Amount
				})
				.ToList();
			return new ConsumablesRequest
			{
				Consumables = consumables
			};
		}
	}

	public class ConsumableRequest
	{
		[JsonProperty("item")] public string Item;
		/// <summary>
		/// With Populate, an "amount" missing from incoming JSON is read as 1, the DefaultValue.
		/// </summary>
		[DefaultValue(1), JsonProperty("amount", DefaultValueHandling = DefaultValueHandling.Populate)] public int Amount;
	}
}
