/*
 * Deserializes the settings JSON into nested response objects and converts them into the domain
 * AppSettings. ToAppSettings hands each section to its own converter. It passes MapToPowerUp to
 * the two mode sections so their power-up keys become PowerUp values. Minishop and feature mapping
 * happen here, and both tolerate their JSON section being absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.PowerUps.Infraestructure.Request;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.AppSettings.Core.Domain;
using Functional.Maybe;
using Newtonsoft.Json;
using FeaturesConfig = Garvotor.Fenix.AppSettings.Core.Domain.FeaturesConfig;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
	public class AppSettingsResponse
	{
		[JsonProperty("initial_bundle")]
		public InitialBundleResponse InitialBundle;
		[JsonProperty("classic_mode")]
		public ClassicModeResponse ClassicMode;
		[JsonProperty("streak_mode")]
		public StreaksModeResponse StreaksMode;
		[JsonProperty("pay_to_refill_lives")]
		public PayToRefillLivesResponse PayToRefillLives;
		[JsonProperty("user_progress")]
		public UserProgressResponse UserProgress;
		[JsonProperty("tradeable_consumables")]
		public Dictionary<string, TradeableConsumableResponse> TradeableConsumablesResponse;
		/// <summary>
		/// With DefaultValueHandling.Ignore, a JSON null here is not assigned, so the field stays
		/// null exactly as when the key is missing.
		/// </summary>
		[JsonProperty("features", DefaultValueHandling = DefaultValueHandling.Ignore)]
		public FeaturesResponse FeaturesResponse;

		public static AppSettingsResponse Deserialize(string json)
		{
			return JsonConvert.DeserializeObject<AppSettingsResponse>(json);
		}

		public global::Garvotor.Fenix.AppSettings.Core.Domain.AppSettings ToAppSettings()
		{
			// Only tradeable consumables and features are null-checked. A missing initial bundle,
			// mode, refill or progress section throws a NullReferenceException in the line that
			// reads it.
			var initialBundle = new InitialBundle(InitialBundle.Gold);
			var classicModeConfig = ClassicMode.ToClassicModeConfig(MapToPowerUp);
			var streaksModeConfig = StreaksMode.ToStreaksModeConfig(MapToPowerUp);
			var payToRefillLivesConfig = PayToRefillLives.ToRefillLivesConfig();
			var userProgressConfig = UserProgress.ToUserProgressConfig();
			var minishopConfig = MapToMinishopConfig(TradeableConsumablesResponse);
			var featuresConfig = MapToFeaturesConfig(FeaturesResponse);

			return new global::Garvotor.Fenix.AppSettings.Core.Domain.AppSettings(initialBundle, classicModeConfig, streaksModeConfig, payToRefillLivesConfig, userProgressConfig, minishopConfig, featuresConfig);
		}

		private static PowerUp MapToPowerUp(string powerUp)
		{
			// The lookup map is rebuilt on every call. Each power-up key in both modes is
			// converted through it.
			var mapping = Collections.Map.Of
				(
						Collections.Entry.Create("bomb", PowerUp.Bomb),
						Collections.Entry.Create("skip", PowerUp.Skip),
						Collections.Entry.Create("double_guess", PowerUp.DoubleGuess),
						Collections.Entry.Create("extra_time", PowerUp.ExtraTime)
				);

			// Only "bomb", "skip", "double_guess" and "extra_time" map to a PowerUp. Any other key
			// takes the OrElse branch with a plain Exception, aborting the whole conversion.
			return mapping.Get(powerUp).OrElse(() => new Exception());
		}

		private MinishopConfig MapToMinishopConfig(Dictionary<string, TradeableConsumableResponse> tradeableConsumables)
		{
			// A missing tradeable_consumables key leaves the dictionary null. That yields an empty
			// minishop instead of an error.
			if (tradeableConsumables == null)
			{
				return new MinishopConfig(new Dictionary<Currency, MinishopItemConfig>());
			}

			// Keys and each item's currency both go through MapToCurrency. If two keys map to the
			// same Currency, ToDictionary throws an ArgumentException for the duplicate key.
			return new MinishopConfig(
					tradeableConsumables.ToDictionary
					(
							key => MapToCurrency(key.Key),
							value => MapToMinishopItemConfig(value.Value)
					)
			);
		}

		private MinishopItemConfig MapToMinishopItemConfig(TradeableConsumableResponse tradeableConsumableResponse)
		{
			var minishopItem = new MinishopItemConfig()
			{
				Amount = tradeableConsumableResponse.Amount,
				Cost = tradeableConsumableResponse.Cost,
				CostCurrency = MapToCurrency(tradeableConsumableResponse.Currency)
			};

			return minishopItem;
		}

		private static Currency MapToCurrency(string currency)
		{
			// When the mapper gives no currency for the string, OrElse supplies a plain Exception.
			// An unrecognised currency therefore stops the conversion.
			return new ConsumableMapper().MapToCurrency(currency).ToMaybe().OrElse(() => new Exception());
		}

		private FeaturesConfig MapToFeaturesConfig(FeaturesResponse featuresResponse)
		{
			// An absent features object falls back to a default FeaturesConfig. A present one is
			// converted fully.
			return featuresResponse
				       .ToMaybe()
				       .Select(response => response.ToFeaturesConfig())
				       .OrElse(new FeaturesConfig());
		}
	}
}
