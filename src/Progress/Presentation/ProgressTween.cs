/*
 * Expands the change between two progress values into one Point per point value within the
 * target's stage, flagging level changes, reaching the stage's maximum and the first step. When
 * the stages differ, the sequence starts from 0 points of the new stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons.Extensions;
using Garvotor.Fenix.Progress.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.Progress.Presentation
{
    public class ProgressTween
    {
        private UserProgress from;
        public readonly UserProgress to;

        public ProgressTween(UserProgress from, UserProgress to)
        {
            this.from = from;
            this.to = to;
        }

        /// <summary>
        /// Start and count are computed once before the loop; from is then replaced by each new
        /// point, so level changes compare with the previous step and a second call starts from the
        /// last point.
        /// </summary>
        public List<Point> Tween()
        {
            var allChanges = new List<Point>();
            bool snapshot = true;

            Enumerable.Range(GetPointsFrom(), GetPointsCount()).ForEach(points =>
                {
                    Maybe<Stage> stage = to.GetStage();

                    // Requires the target progress to have a stage.
                    int level = stage.Value.GetLevelFromPoints(points);

                    var point = new Point
                    {
                        LevelChanged = LevelHasChanged(snapshot, level),
                        StageCompleted = ReachedPointsRequiredForStage(points, stage),
                        Progress = new UserProgress(level, points, stage),
                        Snapshot = snapshot
                    };
                    from = point.Progress;
                    snapshot = false;
                    allChanges.Add(point);
                });
            return allChanges;
        }

        private static bool ReachedPointsRequiredForStage(int points, Maybe<Stage> stage)
        {
            int maxPointsOfStage = stage.Value.MaxPoints();
            return points >= maxPointsOfStage;
        }

        private int GetPointsFrom()
        {
            return StageHasChanged() ? 0 : from.GetPoints();
        }

        /// <summary>
        /// Example: same stage, from 10 to 14 points with maximum 12 gives min(4, 2) + 1 = 3
        /// points: 10, 11, 12. Going from 10 down to 8 gives max(0, -1) = 0, an empty list.
        /// </summary>
        private int GetPointsCount()
        {
            int extra = 1;
            var pointsDiff = to.GetPoints() - GetPointsFrom();
            int fromStageMaxPoints = to.GetStage().Value.MaxPoints();
            int remainingPointsInStage = Math.Max(0, fromStageMaxPoints - GetPointsFrom());
            int min = Math.Min(pointsDiff, remainingPointsInStage);
            return Math.Max(0, min + extra);
        }

        /// <summary>
        /// After the first step from already holds the target stage, so the stage-change exclusion
        /// only affects the first, snapshot point.
        /// </summary>
        private bool LevelHasChanged(bool snapshot, int level)
        {
            bool expectedLevelChanged = !level.Equals(@from.GetLevel());
            bool itsAStageChange = StageHasChanged() && snapshot;
            return expectedLevelChanged && !itsAStageChange;
        }

        private bool StageHasChanged()
        {
            return !@from.GetStage().Value.StageNumber.Equals(to.GetStage().Value.StageNumber);
        }


        /// <summary>
        /// One step of the tween; Snapshot is true only for the first point.
        /// </summary>
        public class Point
        {
            public UserProgress Progress { get; set; }
            public bool LevelChanged { get; set; }
            public bool StageCompleted { get; set; }
            public bool Snapshot { get; set; }
        }
    }
}
