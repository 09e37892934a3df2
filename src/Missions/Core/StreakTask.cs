/*
 * A mission task that also carries a QuestionsQuantity; Accept routes it to VisitStreakTask so
 * visitors handle streak tasks separately.
 */
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.Missions.Core {
    public class StreakTask : MissionTask {
        public StreakTask(TaskStatus status, int progress, int goal, int reward, TaskType type, int questionsQuantity, Maybe<OpponentTypeFilter> filter) : base(status, progress, goal, reward, type, filter) {
            QuestionsQuantity = questionsQuantity;
        }
        
        public int QuestionsQuantity { get; private set; }
        public override void Accept(TaskVisitor visitor) => visitor.VisitStreakTask(this);
    }
}
