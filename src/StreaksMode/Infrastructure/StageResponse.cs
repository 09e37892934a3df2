/*
 * Maps one stage entry of the challenge JSON to a Stage, pairing its goal with the crowns amount
 * from its rewards object.
 */
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Garvotor.Fenix.StreaksMode.Infrastructure
{
    public class StageResponse
    {
        [JsonProperty("goal")]
        public int goal = default(int);

        [JsonProperty("rewards")]
        public RewardsResponse rewards;

        public Stage ToStage()
        {
            return new Stage(goal, rewards.GetAmountOfCrowns());
        }
    }
}
