/*
 * JSON envelope for the progress response, holding one mission under the mission key and
 * converting it to the domain MissionProgress.
 */
using System.Linq;
using Garvotor.Fenix.Missions.Core;
using Functional.Maybe;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Missions.Infrastructure.Response
{
    public class MissionProgressResponse
    {
        [JsonProperty("mission")]
        public MissionResponse mission;

        public static MissionProgressResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<MissionProgressResponse>(json);
        }

        public Maybe<MissionProgress> ToMissionsProgress() {
            // Builds the progress only when every task converts; GetStatus runs inside that
            // Select, so an unknown status throws only once the tasks are valid.
            return mission.MissionTasks().Select(tasks => new MissionProgress(mission.Id, GetStatus(), mission.SecondsRemainingToFinish, tasks.ToList()));
        }

        private MissionStatus GetStatus() {
            switch (mission.Status) {
                case "NEW": return MissionStatus.AvailableToStart;
                case "IN_PROGRESS": return MissionStatus.InProgress;
                case "PENDING_COLLECT": return MissionStatus.TaskCompleted;
                case "PENDING_DISMISS": return MissionStatus.TimedUp;
                // Any other status string, null included, throws rather than guessing a state.
                default: throw new System.IndexOutOfRangeException("Invalid mission status");
            }
        }
    }
}
