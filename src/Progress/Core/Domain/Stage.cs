/*
 * Models one stage of six levels and converts between points earned inside the stage and global
 * level numbers. Levels are numbered across stages, so stage n covers levels (n - 1) * 6 to (n -
 * 1) * 6 + 5. Each level's points add to a running threshold. Equality and hashing depend on the
 * stage number alone.
 */
using System.Collections.Generic;
using System.Linq;

namespace Garvotor.Fenix.Progress.Core.Domain
{
    public class Stage
    {
        private readonly int levelsPerStage;
        /// <summary>
        /// Keys run from "level_1" to "level_6", and GetFromMap builds the same strings from
        /// 1-based indexes.
        /// </summary>
        private readonly Dictionary<string, Level> levelsMap;

        public Stage(int stageNumber, List<Reward> rewards,
            Level firstLevel, Level secondLevel, Level thirdLevel,
            Level fourthLevel, Level fifthLevel, Level sixthLevel)
        {
            Rewards = rewards;
            StageNumber = stageNumber;
            levelsMap = new Dictionary<string, Level>();
            levelsMap.Add("level_1", firstLevel);
            levelsMap.Add("level_2", secondLevel);
            levelsMap.Add("level_3", thirdLevel);
            levelsMap.Add("level_4", fourthLevel);
            levelsMap.Add("level_5", fifthLevel);
            levelsMap.Add("level_6", sixthLevel);
            levelsPerStage = levelsMap.Count;
        }

        public int StageNumber { get; private set; }

        public List<Reward> Rewards { get; private set; }

        /// <summary>
        /// Equals the first global level of the following stage: stage 2 gives 12, the same value
        /// GetLevelFromIndex(0) returns on stage 3.
        /// </summary>
        public int NextStageFirstLevel
        {
            get { return StageNumber * levelsPerStage; }
        }

        public virtual int MaxPoints()
        {
            return levelsMap.Select(level => level.Value.points).Sum();
        }

        /// <summary>
        /// Converts the global level to an index inside this stage, then sums the points of all
        /// earlier levels. With 10 points per level, level 8 in stage 2 is index 2 and needs 20
        /// points.
        /// </summary>
        public virtual int GetPointsNeededForLevel(int userLevel)
        {
            var levelIndex = GetIndexFromUserLevel(userLevel);
            return PointsNeededForLevel(levelIndex);
        }

        public virtual int GetLevelFromPoints(int points)
        {
            // Points at or above the stage total clamp to the last level. Without this check the
            // loop below would run past "level_6" and the map lookup would throw.
            if (points >= MaxPoints())
                return GetLevelFromIndex(levelsPerStage - 1);

            var levelIndex = GetLevelIndexFrom(points);
            return GetLevelFromIndex(levelIndex);
        }

        /// <summary>
        /// Walks the cumulative thresholds. With 10 points per level, 25 points pass 10 and 20 but
        /// not 30, giving index 2. Negative points stay at index 0.
        /// </summary>
        private int GetLevelIndexFrom(int points)
        {
            var levelIndex = 0;
            var pointsForLevel = GetLevelPoints(0);
            while (points >= pointsForLevel)
            {
                levelIndex++;
                pointsForLevel += GetLevelPoints(levelIndex);
            }

            return levelIndex;
        }

        private int PointsNeededForLevel(int levelIndex)
        {
            var pointsNeeded = 0;
            for (var index = 0; index < levelIndex; index++)
                pointsNeeded += GetLevelPoints(index);
            return pointsNeeded;
        }

        /// <summary>
        /// For stage 2 and index 2 this gives (2 - 1) * 6 + 2 = 8.
        /// </summary>
        public int GetLevelFromIndex(int levelIndex)
        {
            return (StageNumber - 1) * levelsPerStage + levelIndex;
        }

        private int GetIndexFromUserLevel(int level)
        {
            return level - (StageNumber - 1) * levelsPerStage;
        }

        /// <summary>
        /// Shifts the 0-based index to the 1-based map key.
        /// </summary>
        private int GetLevelPoints(int index)
        {
            return GetFromMap(index + 1).points;
        }

        private Level GetFromMap(int index)
        {
            return levelsMap["level_" + index];
        }

        /// <summary>
        /// Two stages with the same number are equal regardless of their rewards or level points,
        /// and GetHashCode follows the same rule.
        /// </summary>
        protected bool Equals(Stage other)
        {
            return StageNumber == other.StageNumber;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An instance of a subclass never equals a plain Stage, even when the numbers match.
            if (obj.GetType() != GetType()) return false;
            return Equals((Stage) obj);
        }

        public override int GetHashCode()
        {
            return StageNumber;
        }
    }
}
