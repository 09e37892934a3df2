/*
 * Reads a stage's crowns reward. GetAmountOfCrowns returns the nested amount value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Garvotor.Fenix.StreaksMode.Infrastructure
{
    public class RewardsResponse
    {
        [JsonProperty("crowns")]
        public AmountResponse crowns;

        public int GetAmountOfCrowns()
        {
            return crowns.amount;
        }
    }
}
