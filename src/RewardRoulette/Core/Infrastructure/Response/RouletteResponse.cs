using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.RewardRoulette.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.RewardRoulette.Core.Infrastructure.Response
{
    /// <summary>
    /// The roulette of a game: type "free", "video" or "no_content" and its slots in order.
    /// </summary>
    public class RouletteResponse
    {
        [JsonProperty("type")] public string type;

        [JsonProperty("rewards")] public List<RouletteRewardResponse> rewards;

        public static RouletteResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<RouletteResponse>(json);
        }

        public Roulette ToRoulette()
        {
            var slots = rewards == null ? new List<Reward>() : rewards.Select(r => r.ToReward()).ToList();
            return new Roulette((RouletteType) Enum.Parse(typeof(RouletteType), type, true), slots);
        }
    }
}
