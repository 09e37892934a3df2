/*
 * Holds the gold granted for winning a game, read from the rewards section.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
	public class RewardsConfigResponse
	{
		[JsonProperty("gold_when_won_game")]
		public int GoldWhenWonGame;
	}
}
