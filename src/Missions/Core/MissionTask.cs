/*
 * Base mission task holding status, progress, goal, reward, type and an optional opponent filter,
 * all set once in the constructor.
 */
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.Missions.Core {
    public class MissionTask : Task {
        public MissionTask(TaskStatus status, int progress, int goal, int reward, TaskType type, Maybe<OpponentTypeFilter> filter) {
            Status = status;
            Progress = progress;
            Goal = goal;
            Reward = reward;
            Type = type;
            Filter = filter;
        }

        public TaskStatus Status { get; private set; }
        public int Progress { get; private set; }
        public int Goal { get; private set; }
        public int Reward { get; private set; }
        public TaskType Type { get; private set; }
        public Maybe<OpponentTypeFilter> Filter { get; private set; }
        
        /// <summary>
        /// CategoryTask and StreakTask override this to call their own visitor method, so they do
        /// not reach VisitSimpleTask.
        /// </summary>
        public virtual void Accept(TaskVisitor visitor) {
            visitor.VisitSimpleTask(this);
        }
    }
}
