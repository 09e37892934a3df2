/*
 * Tasks accept a TaskVisitor for double dispatch; the enums give a task's status, from Blocked to
 * Finished, and its seven types.
 */
namespace Garvotor.Fenix.Missions.Core{

	public interface Task
	{
		void Accept(TaskVisitor visitor);
	}

	public enum TaskStatus
	{
		Blocked,
		InProgress,
		Collectable,
		Finished
	}

	public enum TaskType
	{
		CorrectAnswer,
		ShiftTurn,
		Answer,
		CategoryCorrectAnswer,
		WinCharacter,
		WinCategoryCharacter,
		StreakSingleMode
	}

}
