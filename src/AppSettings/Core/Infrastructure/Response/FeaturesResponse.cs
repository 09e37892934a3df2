/*
 * Holds the features JSON section and converts its two lists into a FeaturesConfig. Each entry's
 * name and enable level are copied, keeping list order.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using FeaturesConfig = Garvotor.Fenix.AppSettings.Core.Domain.FeaturesConfig;
using ConsumableFeatureConfig = Garvotor.Fenix.AppSettings.Core.Domain.ConsumableFeatureConfig;
using MainFeatureConfig = Garvotor.Fenix.AppSettings.Core.Domain.MainFeatureConfig;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
	public class FeaturesResponse
	{
		[JsonProperty("consumables")]
		public List<ConsumableFeatureResponse> Consumables;
		[JsonProperty("main")]
		public List<MainFeatureResponse> Main;

		public FeaturesConfig ToFeaturesConfig()
		{
			// Neither list is null-checked, so a features object lacking "consumables" or "main"
			// throws here. AppSettingsResponse only guards against the whole object being absent.
			List<ConsumableFeatureConfig> consumablesConfig = Consumables
				.Select(consumable => new ConsumableFeatureConfig(consumable.Consumable, consumable.EnableAtLevel))
				.ToList();

			List<MainFeatureConfig> mainConfig = Main
				.Select(mainFeature =>  new MainFeatureConfig(mainFeature.Name, mainFeature.EnableAtLevel))
				.ToList();

			return new FeaturesConfig(consumablesConfig, mainConfig);
		}
	}
}
