/*
 * Converts a battle reward into its JSON shape with the keys type and quantity. The type is always
 * written as the name of Currency.Crowns, whatever reward is passed in, and only the amount comes
 * from the reward.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.BattleMode.Infraestructure.Response
{
    public class CrownRewardResponse
    {
        [JsonProperty("type")]
        public string Crown;

        [JsonProperty("quantity")]
        public int Amount;

        public CrownRewardResponse()
        {
        }

        CrownRewardResponse(string crown, int amount)
        {
            Crown = crown;
            Amount = amount;
        }

        public static CrownRewardResponse From(BattleReward reward)
        {
            return new CrownRewardResponse(Currency.Crowns.ToString(), reward.amount);
        }
    }
}
