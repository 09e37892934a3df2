using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Missions.Infrastructure.Response
{
    /// <summary>
    /// One task as the server sends it. status is "BLOCKED", "IN_PROGRESS" or "FINISHED"; type,
    /// category and opponent_type are enum names in upper snake case (e.g. "CATEGORY_CORRECT_ANSWER",
    /// "HISTORY", "FRIENDS"); opponent_type is absent when any opponent counts.
    /// </summary>
    public class MissionTaskResponse
    {
        [JsonProperty("status")] public string Status;

        [JsonProperty("progress")] public int Progress;

        [JsonProperty("goal")] public int Goal;

        [JsonProperty("reward")] public int Reward;

        [JsonProperty("type")] public string Type;

        [JsonProperty("category")] public string Category;

        [JsonProperty("questions_quantity")] public int QuestionsQuantity;

        [JsonProperty("opponent_type")] public string OpponentType;

        /// <summary>
        /// The task in progress becomes collectable once the mission waits for collection. An
        /// unknown status, type or category gives Nothing.
        /// </summary>
        public Maybe<MissionTask> ToMissionTask(string missionStatus)
        {
            var filter = Parse<OpponentTypeFilter>(OpponentType);
            return ToTaskStatus(missionStatus).SelectMany(status => Parse<TaskType>(Type).SelectMany(type =>
            {
                if (type == TaskType.CategoryCorrectAnswer || type == TaskType.WinCategoryCharacter)
                    return Parse<Category>(Category).Select(category =>
                        (MissionTask) new CategoryTask(status, Progress, Goal, Reward, type, category, filter));
                if (type == TaskType.StreakSingleMode)
                    return ((MissionTask) new StreakTask(status, Progress, Goal, Reward, type, QuestionsQuantity, filter)).ToMaybe();
                return new MissionTask(status, Progress, Goal, Reward, type, filter).ToMaybe();
            }));
        }

        private Maybe<TaskStatus> ToTaskStatus(string missionStatus)
        {
            switch (Status)
            {
                case "BLOCKED": return TaskStatus.Blocked.ToMaybe();
                case "IN_PROGRESS":
                    return (missionStatus == "PENDING_COLLECT" ? TaskStatus.Collectable : TaskStatus.InProgress).ToMaybe();
                case "FINISHED": return TaskStatus.Finished.ToMaybe();
                default: return Maybe<TaskStatus>.Nothing;
            }
        }

        private static Maybe<T> Parse<T>(string name) where T : struct
        {
            T value;
            return name != null && Enum.TryParse(name.Replace("_", ""), true, out value) ? value.ToMaybe() : Maybe<T>.Nothing;
        }
    }
}
