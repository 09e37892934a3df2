/*
 * Holds the classic-mode JSON section and builds a ClassicModeConfig from its rewards,
 * another-chance cost and power-up costs. The caller supplies the function that turns power-up key
 * strings into PowerUp values.
 */
using System.Linq;
using Garvotor.Fenix.PowerUps;
using Newtonsoft.Json;
using System;
using Garvotor.Fenix.AppSettings.Core.Domain;
using PowerUpsConfig = Garvotor.Fenix.AppSettings.Core.Domain.PowerUpsConfig;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
	public class ClassicModeResponse
	{
		[JsonProperty("rewards")]
		public RewardsConfigResponse Rewards;
		[JsonProperty("another_chance")]
		public AnotherChanceConfigResponse AnotherChance;
		[JsonProperty("power_ups")]
		public PowerUpsResponse PowerUps;

		public ClassicModeConfig ToClassicModeConfig(Func<string, PowerUp> mapToPowerUp)
		{
			var rewards = new RewardsConfig(Rewards.GoldWhenWonGame);
			var anotherChance = new AnotherChanceConfig(AnotherChance.Cost);
			// Each items_cost key is mapped and keeps its cost. Rewards, AnotherChance and
			// PowerUps must all be present, or this method throws.
			var powerUps = PowerUps.Items.ToDictionary(key => mapToPowerUp(key.Key), value => value.Value);
			var powerUpsConfig = new PowerUpsConfig(powerUps);
			return new ClassicModeConfig(rewards, anotherChance, powerUpsConfig);
		}
	}
}
