/*
 * JSON shape of a stage, holding its number, six levels and optional rewards, which is converted
 * into a domain Stage.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Progress.Core.Domain;
using Functional.Maybe;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Progress.Infrastructure
{
    public class StageResponse
    {
        [JsonProperty("number")] private int stageNumber;

        [JsonProperty("levels")] private LevelsResponse levelsResponse;

        [JsonProperty("rewards")] private List<RewardResponse> rewardsResponse;


        public Maybe<Stage> ToStage()
        {
            // A missing "rewards" array becomes an empty list, so the stage gets no rewards
            // instead of a null list.
            rewardsResponse = rewardsResponse ?? new List<RewardResponse>();
            var rewards = rewardsResponse.Select(rewardResponse => rewardResponse.ToReward()).ToList();
            // All six level entries are dereferenced, so each must be present in the JSON. The
            // result is always Something.
            return new Stage(stageNumber, rewards,
                levelsResponse.level1.ToLevel(),
                levelsResponse.level2.ToLevel(),
                levelsResponse.level3.ToLevel(),
                levelsResponse.level4.ToLevel(),
                levelsResponse.level5.ToLevel(),
                levelsResponse.level6.ToLevel()).ToMaybe();
        }
    }
}
