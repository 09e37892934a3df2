/*
 * Holds the streak-mode JSON section and converts it into a StreaksModeConfig. It has no rewards
 * part, but its power-up costs are mapped the same way as in classic mode, using the caller's key
 * mapper.
 */
using System;
using System.Linq;
using Garvotor.Fenix.PowerUps;
using Newtonsoft.Json;
using Garvotor.Fenix.AppSettings.Core.Domain;
using PowerUpsConfig = Garvotor.Fenix.AppSettings.Core.Domain.PowerUpsConfig;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
	public class StreaksModeResponse
	{
		[JsonProperty("another_chance")]
		public AnotherChanceConfigResponse AnotherChance;
		[JsonProperty("power_ups")]
		public PowerUpsResponse PowerUps;

		public StreaksModeConfig ToStreaksModeConfig(Func<string, PowerUp> mapToPowerUp)
		{
			var anotherChance = new AnotherChanceConfig(AnotherChance.Cost);
			// A null AnotherChance or PowerUps throws. Two keys mapping to the same PowerUp make
			// ToDictionary throw.
			var powerUps = PowerUps.Items.ToDictionary(key => mapToPowerUp(key.Key), value => value.Value);
			var powerUpsConfig = new PowerUpsConfig(powerUps);
			
			// Power-ups come before another chance here, the reverse of the ClassicModeConfig
			// argument order.
			return new StreaksModeConfig(powerUpsConfig, anotherChance);
		}
	}
}
