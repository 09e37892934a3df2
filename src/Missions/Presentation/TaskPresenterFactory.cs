/*
 * Builds one TaskPresenter per task row, all sharing the factory's translator, and fills that row.
 * Present writes the position, progress, reward and status to the view, then hands the task the
 * presenter so it calls back one of the visit methods, which set the goal text. Goal keys are
 * derived from the task type name, so a new type needs a matching translation key.
 */
using System.Text.RegularExpressions;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Missions.UnityDelivery.Views;
using Garvotor.Translation;

namespace Garvotor.Fenix.Missions.Presentation
{
    public class TaskPresenterFactory
    {
        private readonly Translator translator;

        protected TaskPresenterFactory()
        {
        }

        public TaskPresenterFactory(Translator translator)
        {
            this.translator = translator;
        }

        /// <summary>
        /// Each call returns a new presenter bound to the given view.
        /// </summary>
        public virtual TaskPresenter Create(TaskView view)
        {
            return new TaskPresenter(view, translator);
        }
    }

    /// <summary>
    /// Fills one task row: its number, progress, reward, state, and a goal text whose key follows
    /// the task type, e.g. TID_mission_task_category_correct_answer, with a _friends suffix when
    /// only friends count.
    /// </summary>
    public class TaskPresenter : TaskVisitor
    {
        private readonly TaskView view;
        private readonly Translator translator;

        public TaskPresenter(TaskView view, Translator translator)
        {
            this.view = view;
            this.translator = translator;
        }

        public void Present(MissionTask task, int taskNumber, int totalTasks)
        {
            view.ShowTaskOfInfo(taskNumber, totalTasks);
            view.ShowProgress(task.Progress, task.Goal);
            view.ShowReward(task.Reward);
            ShowStatus(task.Status);
            // Runs last: the task calls back the visit method for its own kind, and that method
            // sets the goal text.
            task.Accept(this);
        }

        private void ShowStatus(TaskStatus status)
        {
            // Any status other than Blocked, InProgress and Collectable is shown as finished.
            if (status == TaskStatus.Blocked)
                view.ShowLockedTask();
            else if (status == TaskStatus.InProgress)
                view.ShowProgressTask();
            else if (status == TaskStatus.Collectable)
                view.ShowCollectableTask();
            else
                view.ShowFinishedTask();
        }

        public void VisitSimpleTask(MissionTask task)
        {
            view.ShowTaskGoal(translator.TranslateByPosition(GoalKey(task), task.Goal));
        }

        public void VisitCategoryTask(CategoryTask categoryTask)
        {
            // The category name is translated first and passed as an extra argument; e.g. a
            // category Sports gives the key TID_category_sports.
            var category = translator.Translate("TID_category_" + categoryTask.Category.ToString().ToLower());
            view.ShowTaskGoal(translator.TranslateByPosition(GoalKey(categoryTask), categoryTask.Goal, category));
        }

        public void VisitStreakTask(StreakTask streakTask)
        {
            view.ShowTaskGoal(translator.TranslateByPosition(GoalKey(streakTask), streakTask.Goal,
                streakTask.QuestionsQuantity));
        }

        private static string GoalKey(MissionTask task)
        {
            // Puts an underscore before every capital except the first, then lowercases; e.g.
            // CorrectAnswer becomes correct_answer.
            var type = Regex.Replace(task.Type.ToString(), "(?<!^)([A-Z])", "_$1").ToLower();
            // A Nothing filter, or any filter other than Friends, adds no suffix.
            var friends = task.Filter.HasValue && task.Filter.Value == OpponentTypeFilter.Friends ? "_friends" : "";
            return "TID_mission_task_" + type + friends;
        }
    }
}
