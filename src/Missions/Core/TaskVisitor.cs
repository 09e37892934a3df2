/*
 * Visitor with one callback for each task kind: simple, category and streak tasks.
 */
namespace Garvotor.Fenix.Missions.Core{

	public interface TaskVisitor
	{
		void VisitSimpleTask(MissionTask task);
		void VisitCategoryTask(CategoryTask categoryTask);
		void VisitStreakTask(StreakTask streakTask);
	}

}
