/*
 * Progress configuration made of per-level reward lists and per-stage reward lists. GetLevelReward
 * looks up the entry for a level and returns the quantity of its first reward. When the level is
 * not configured, it falls back to a zero-gold entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace Garvotor.Fenix.AppSettings.Core.Domain
{
    public class UserProgressConfig
    {
        public LevelRewardsConfig LevelRewards { get;  private set; }
        public List<StageConfig> Stages { get;  private set; }
        
        public UserProgressConfig(LevelRewardsConfig levelRewards,List<StageConfig> stages)
        {
            LevelRewards = levelRewards;
            Stages = stages;
        }
        
        public virtual int GetLevelReward(int level)
        {
            // Find returns the first entry whose Level matches, so later duplicates are ignored;
            // for a level 7 that is absent from the list, the fallback yields 0.
            var levelConfig =  LevelRewards.Levels.Find(config => config.Level == level);
            if (levelConfig == null) levelConfig = CreateFakeLevelConfig(level);

            // First() throws InvalidOperationException when a configured level has an empty reward
            // list; only the first reward counts, whatever its type.
            var reward = levelConfig.Rewards.First();
            return reward.quantity;
        }
        
        /// <summary>
        /// The fallback is built fresh on each call and is never added to Levels.
        /// </summary>
        private LevelConfig CreateFakeLevelConfig(int levelTo)
        {
            var reward = new RewardItemConfig("gold", 0);
            var level = levelTo;
            var rewards = new List<RewardItemConfig>();
            rewards.Add(reward);
            return new LevelConfig(level, rewards);
        }
    }

    public class LevelRewardsConfig
    {
        public List<LevelConfig> Levels { get;  private set; }

        public LevelRewardsConfig(List<LevelConfig> levels)
        {
            Levels = levels;
        }
    }

    public class LevelConfig
    {
        public int Level { get; private set; }
        public List<RewardItemConfig> Rewards { get; private set; }

        public LevelConfig(int level, List<RewardItemConfig> rewards)
        {
            Level = level;
            Rewards = rewards;
        }
    }

    public class RewardItemConfig
    {
        public string type { get; private set; }
        public int quantity { get; private set; }

        public RewardItemConfig(string type, int quantity)
        {
            this.type = type;
            this.quantity = quantity;
        }
    }

    public class StageConfig
    {
        public int number;
        public List<RewardItemConfig> rewards;
        
        public StageConfig(int number, List<RewardItemConfig> rewards)
        {
            this.number = number;
            this.rewards = rewards;
        }
    }
}
