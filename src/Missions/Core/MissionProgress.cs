/*
 * A snapshot of a mission: its id, status, seconds left and ordered tasks, all set once in the
 * constructor. Its queries derive the reward total, completion count and current task from those
 * tasks.
 */
using System.Collections.Generic;
using System.Linq;
using Functional.Maybe;

namespace Garvotor.Fenix.Missions.Core {
    public class MissionProgress {
        public MissionProgress(long id, MissionStatus status, long secondsToFinish, List<MissionTask> tasks) {
            Id = id;
            Status = status;
            SecondsToFinish = secondsToFinish;
            Tasks = tasks;
        }

        public long Id { get; private set; }
        public long SecondsToFinish { get; private set; }
        public List<MissionTask> Tasks { get; private set; }
        public MissionStatus Status { get; private set; }

        public bool IsAvailableToStart() => Status == MissionStatus.AvailableToStart;
        public bool IsInProgress() => Status == MissionStatus.InProgress;
        public bool IsTaskCompleted() => Status == MissionStatus.TaskCompleted;
        public bool IsTimedUp() => Status == MissionStatus.TimedUp;
        /// <summary>
        /// Sums every task's reward whatever its status; rewards 10, 20 and 30 give 60.
        /// </summary>
        public long TotalReward() => Tasks.Select(task => task.Reward).Sum();
        /// <summary>
        /// Finished and Collectable both count as done, so a task still waiting to be collected
        /// already counts.
        /// </summary>
        public int CompletedTasks() => Tasks.Count(task => task.Status == TaskStatus.Finished || task.Status == TaskStatus.Collectable);
        /// <summary>
        /// An empty task list counts as all completed, since 0 equals 0.
        /// </summary>
        public bool CompletedAllTasks() => CompletedTasks() == Tasks.Count;
        /// <summary>
        /// Returns the first task that is InProgress or Collectable; for Finished, Collectable,
        /// InProgress that is index 1, and Nothing when no task matches.
        /// </summary>
        public Maybe<int> CurrentTaskIndex(){
            for (var i = 0; i < Tasks.Count; i++) {
                var task = Tasks[i];
                if(task.Status == TaskStatus.InProgress || task.Status == TaskStatus.Collectable)
                    return i.ToMaybe();
            }
            return Maybe<int>.Nothing;
        }
    }
}
