/*
 * Holds the user-progress JSON section, with its level rewards and optional stage rewards, and
 * converts both into a UserProgressConfig. Each level or stage keeps its number plus its reward
 * items, each a type string and a quantity, copied in order.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.AppSettings.Core.Domain;
using Functional.Maybe;
using Newtonsoft.Json;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
	public class UserProgressResponse
	{
		[JsonProperty("level_rewards")]
		public LevelRewardsResponse LevelRewards;
		/// <summary>
		/// NullValueHandling.Ignore skips a JSON null, so "stages": null leaves this field null,
		/// the same as a missing key.
		/// </summary>
		[JsonProperty("stages", NullValueHandling = NullValueHandling.Ignore)]
		public List<StageRewardsResponse> StageRewardsResponse;

		public global::Garvotor.Fenix.AppSettings.Core.Domain.UserProgressConfig ToUserProgressConfig()
		{
			return new global::Garvotor.Fenix.AppSettings.Core.Domain.UserProgressConfig(MapToLevelConfig(), MapToStagesConfig());
		}

		private LevelRewardsConfig MapToLevelConfig()
		{
			// Level rewards have no fallback. LevelRewards, its Levels list and every level's
			// Rewards list must be present, or a NullReferenceException is thrown.
			var levels = LevelRewards.Levels.Select(level => new global::Garvotor.Fenix.AppSettings.Core.Domain.LevelConfig(level.Level,
				 level.Rewards.Select(reward => new RewardItemConfig(reward.type, reward.quantity)).ToList()
			)).ToList();
			return new LevelRewardsConfig(levels);
		}

		private List<StageConfig> MapToStagesConfig()
		{
			// Missing or null stages produce an empty list rather than an exception.
			if(!this.StageRewardsResponse.ToMaybe().HasValue)
				return new List<StageConfig>();

			return this.StageRewardsResponse.Select(stage => {
				// Each stage's rewards list must be present. A stage whose rewards key is missing
				// throws here.
				var rewards = stage.rewards.Select(reward => new RewardItemConfig(reward.type, reward.quantity)).ToList();
				return new StageConfig(stage.number, rewards);
			}).ToList();
		}
	}

	public class LevelRewardsResponse
	{
		[JsonProperty("levels")]
		public List<LevelResponse> Levels;
	}

	public class LevelResponse
	{
		[JsonProperty("level")]
		public int Level;
		[JsonProperty("rewards")]
		public List<RewardItemResponse> Rewards;
	}

	public class RewardItemResponse
	{
		[JsonProperty("type")]
		public string type;
		[JsonProperty("quantity")]
		public int quantity;
	}

	public class StageRewardsResponse
	{
		[JsonProperty("number")]
		public int number;
		[JsonProperty("rewards")]
		public List<RewardItemResponse> rewards;
	}
}
