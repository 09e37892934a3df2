/*
 * JSON shape of the progress endpoint's reply, parsed with Newtonsoft.Json and mapped into a
 * UserProgress.
 */
using Garvotor.Fenix.Progress.Core.Domain;
using Functional.Maybe;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Progress.Infrastructure
{
    public class UserProgressResponse
    {
        [JsonProperty("level")] public int level;

        [JsonProperty("points")] public int points;

        [JsonProperty("state")] public string state;

        [JsonProperty("stage")] public StageResponse stageResponse;

        public static UserProgressResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<UserProgressResponse>(json);
        }

        public UserProgress ToUserProgress()
        {
            // A reply without a stage gives a UserProgress whose stage is Nothing, which
            // IfFinished treats as finished.
            return new UserProgress(level, points,
                stageResponse != null ? stageResponse.ToStage() : Maybe<Stage>.Nothing);
        }
    }
}
