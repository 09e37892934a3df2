/*
 * Immutable snapshot of the player's level, points and current stage, where a missing stage means
 * progress is finished. Callers branch on it either with IsInProgress or with the chainable
 * IfInProgress and IfFinished callbacks.
 */
using System;
using Functional.Maybe;

namespace Garvotor.Fenix.Progress.Core.Domain
{
    public class UserProgress
    {
        private readonly int level;
        private readonly int points;
        private readonly Maybe<Stage> currentStage;

        public UserProgress(int level, int points, Maybe<Stage> currentStage)
        {
            this.level = level;
            this.points = points;
            this.currentStage = currentStage;
        }

        public static UserProgress InProgress(int level, int points, Stage currentStage)
        {
            return new UserProgress(level, points, currentStage.ToMaybe());
        }

        /// <summary>
        /// Finished progress keeps only the level; points are 0 and the stage is Nothing.
        /// </summary>
        public static UserProgress Finished(int level)
        {
            return new UserProgress(level, 0, Maybe<Stage>.Nothing);
        }

        public bool IsInProgress()
        {
            // A stage numbered above 40, which is also the value of
            // RetrieveStages.STAGES_IN_CLIENT, counts as not in progress here even though a stage
            // is held.
            return currentStage.IsSomething() && !(currentStage.Value.StageNumber > 40);
        }

        /// <summary>
        /// Checks only that a stage is present, without the 40 limit used by IsInProgress, so
        /// progress at stage 41 runs this callback while IsInProgress returns false. Returns this
        /// so that IfFinished can be chained.
        /// </summary>
        public UserProgress IfInProgress(Action<int, int, Stage> doSomething)
        {
            if (currentStage.IsSomething())
                doSomething(level, points, currentStage.Value);

            return this;
        }

        /// <summary>
        /// Runs only when there is no stage, so for any instance exactly one of this and
        /// IfInProgress fires.
        /// </summary>
        public UserProgress IfFinished(Action<int> doSomething)
        {
            if (currentStage.IsNothing())
                doSomething(level);

            return this;
        }

        public int GetLevel()
        {
            return level;
        }

        public int GetPoints()
        {
            return points;
        }

        public Maybe<Stage> GetStage()
        {
            return currentStage;
        }
    }
}
