/*
 * Maps one JSON reward to the domain Reward.
 */
using Garvotor.Fenix.RewardRoulette.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.RewardRoulette.Core.Infrastructure.Response
{
    /// <summary>
    /// One reward: type "gold" or "empty" and its quantity.
    /// </summary>
    public class RouletteRewardResponse
    {
        [JsonProperty("type")] public string type;

        /// <summary>
        /// A missing quantity stays 0.
        /// </summary>
        [JsonProperty("quantity")] public int quantity;

        public static RouletteRewardResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<RouletteRewardResponse>(json);
        }

        public Reward ToReward()
        {
            // Parsing ignores case, so "gold" gives RewardType.Gold; a null or unknown type
            // throws.
            return new Reward((RewardType) Enum.Parse(typeof(RewardType), type, true), quantity);
        }
    }
}
