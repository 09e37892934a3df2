/*
 * JSON shape of one mission (id, status string, remaining seconds and raw tasks) that turns its
 * tasks into domain MissionTasks.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Shared.Core;
using Functional.Maybe;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Missions.Infrastructure.Response
{
    public class MissionResponse
    {
        [JsonProperty("id")] 
        public long Id;

        [JsonProperty("status")]
        public string Status;

        [JsonProperty("seconds_remaining_to_finish")]
        public long SecondsRemainingToFinish;

        [JsonProperty("tasks")]
        public List<MissionTaskResponse> Tasks;

        public Maybe<IEnumerable<MissionTask>> MissionTasks() {
            // Each task receives the mission status string for its own mapping, and Sequence
            // yields Nothing if any single task maps to Nothing.
            return Tasks.Select(task => task.ToMissionTask(Status)).Sequence();
        }
    }
}
