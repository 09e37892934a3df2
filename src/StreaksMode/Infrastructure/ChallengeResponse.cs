/*
 * Maps the JSON body of the streaks challenge endpoint into a Challenge domain object. Deserialize
 * builds the response from text. ToChallenge converts each stage, then picks the completed or
 * in-progress factory by the completed flag.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Garvotor.Fenix.StreaksMode.Infrastructure
{
    public class ChallengeResponse
    {
        [JsonProperty("current_stage_index")]
        public int currentStage;

        [JsonProperty("completed", NullValueHandling = NullValueHandling.Ignore)]
        public bool completed;
        
        [JsonProperty("seconds_left")]
        public int remainingTime;
        
        [JsonProperty("stages")]
        public List<StageResponse> stages;
        
        public static ChallengeResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<ChallengeResponse>(json);
        }

        public Challenge ToChallenge()
        {
            var challengeStages = stages.Select(stageResponse => stageResponse.ToStage()).ToList();
            
            // A completed challenge is built without a stage index, so currentStage is ignored
            // when completed is true.
            return completed
                ? Challenge.CompletedChallenge(remainingTime, challengeStages)
                : Challenge.InProgressChallenge(currentStage, remainingTime, challengeStages);
        }
    }
}
