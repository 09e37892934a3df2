/*
 * A mission task tied to one Category; Accept dispatches to VisitCategoryTask so visitors can
 * handle it apart from plain and streak tasks.
 */
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.Missions.Core {
    public class CategoryTask : MissionTask {
        public CategoryTask(TaskStatus status, int progress, int goal, int reward, TaskType type, Category category, Maybe<OpponentTypeFilter> filter) :base(status, progress, goal, reward, type, filter) {
            Category = category;
        }

        public Category Category { get; private set; }
        public override void Accept(TaskVisitor visitor) => visitor.VisitCategoryTask(this);
    }
}
