/*
 * Top-level inventory JSON and its conversion to the domain Inventory. Deserialize parses the
 * text, and ToInventory fills gaps with defaults. Missing inventory or refill sections become
 * empty objects, missing currencies count as zero, a missing infinite flag is false, and a missing
 * refill countdown becomes no value.
 */
using System.Collections.Generic;
using Garvotor.Collections;
using Garvotor.Fenix.Inventory.Core.Actions.Messages;
using Functional.Maybe;
using Newtonsoft.Json;
using UnityEngine;
using static Functional.Maybe.MaybeConvertions;
using static Functional.Maybe.MaybeLinq;
using static Functional.Maybe.MaybeReturns;
using static Functional.Maybe.MaybeSideEffects;

namespace Garvotor.Fenix.Inventory.Infrastructure.Response
{
	using Inventory = Garvotor.Fenix.Inventory.Core.Actions.Messages.Inventory;

	public class InventoryResponse
	{		
		/// <summary>
		/// Added to the server's countdown so the client timer ends slightly after the refill is
		/// due; 59 seconds from the server becomes 60.
		/// </summary>
		private const int SafeDelayForLivesRefill = 1;

		[JsonProperty("lives")]
		public LivesResponse lives;

		[JsonProperty("inventory")]
		private InnerInventoryResponse inventory;
		
		[JsonProperty("refill")]
		private RefillsResponse refills;

		[JsonProperty("features")]
		private FeaturesResponse features;

		public static InventoryResponse Deserialize(string json)
		{
			return JsonConvert.DeserializeObject<InventoryResponse>(json);
		}
		
		public Inventory ToInventory()
		{
			// Substituting empty objects lets later lookups treat an absent section the same as
			// absent entries inside it.
			var inventoryResponse = inventory.ToMaybe().OrElse(new InnerInventoryResponse());
			var refillsResponse = refills.ToMaybe().OrElse(new RefillsResponse());
			
			return new Inventory(
				GetAmount(inventoryResponse.gold),
				GetAmount(inventoryResponse.bombs),
				GetAmount(inventoryResponse.skips),
				GetAmount(inventoryResponse.doubleGuesses),
				GetAmount(inventoryResponse.extraTimes),
				GetLives(inventoryResponse, refillsResponse),
				refillsResponse.lives.secondsBetweenRefills,
				GetSecondsUntilRefill(refillsResponse.lives),
				GetFeatures(features)
			);
		}

		private Inventory.LivesInventory GetLives(InnerInventoryResponse inventoryResponse, RefillsResponse refillsResponse)
		{
			return new Inventory.LivesInventory(
				inventoryResponse.lives.ToMaybe().Select(live => live.amount).OrElse(CurrencyResponse.NoAmount().amount),
				refillsResponse.lives.limit,
				HasInfiniteLives(inventoryResponse)
			);
		}

		private static bool HasInfiniteLives(InnerInventoryResponse inventoryResponse)
		{
			return inventoryResponse.lives.ToMaybe().Select(l => l.infinite).OrElse(false);
		}

		private Features GetFeatures(FeaturesResponse featuresResponse)
		{
			
			
			return featuresResponse.ToMaybe()
				.Select(feature =>
				{
					// Missing maps become empty maps; only a missing features section yields
					// Features built from two nulls.
					var consumables = featuresResponse.consumables.ToMaybe().OrElse(new Dictionary<string, string>()).ToMap();
					var main = featuresResponse.main.ToMaybe().OrElse(new Dictionary<string, string>()).ToMap();

					return new Features(consumables, main);
				})
				.OrElse(new Features(null, null));
		}

		private static Maybe<int> GetSecondsUntilRefill(RefillResponse refillResponse)
		{
			var result = Maybe<int>.Nothing;
			
			refillResponse.ToMaybe().Do(response =>
			{
				// -1 is the value RefillResponse gets when the key is absent, so it means no
				// refill is pending; otherwise a server value of 120 becomes 121.
				result = response.secondsUntilRefill == -1 
					? Maybe<int>.Nothing
					: (response.secondsUntilRefill + SafeDelayForLivesRefill).ToMaybe();
			});
			
			return result;
		}

		private int GetAmount(CurrencyResponse currencyResponse)
		{
			// A null entry is replaced by NoAmount, so it reads as 0.
			return currencyResponse
				.ToMaybe()
				.OrElse(CurrencyResponse.NoAmount())
				.amount;
		}
	}
}
