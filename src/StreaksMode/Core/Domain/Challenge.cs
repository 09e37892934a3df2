/*
 * Holds a streak challenge: the current stage index, a completion flag, the remaining time and the
 * list of stages with their rewards. Completed challenges are always built at stage 3, through
 * LastStage. Rewards are looked up by using the stage number directly as a list index. Stages must
 * therefore have an entry at that index or List throws ArgumentOutOfRangeException, and a
 * completed challenge needs at least four stages.
 */
using System.Collections.Generic;

namespace Garvotor.Fenix.StreaksMode.Core.Domain
{
    public class Challenge
    {
        private const int LastStage = 3;
        
        public readonly int CurrentStage;
        public readonly bool Completed;
        public readonly int RemainingTime;

        public readonly List<Stage> Stages;

        private Challenge(int currentStage, bool completed, int remainingTime, List<Stage> stages)
        {
            CurrentStage = currentStage;
            Completed = completed;
            RemainingTime = remainingTime;
            Stages = stages;
        }

        public int CurrentStageReward => GetRewardForStage(CurrentStage);
        
        public static Challenge CompletedChallenge(int remainingTime, List<Stage> stages)
        {
            return new Challenge(LastStage, true, remainingTime, stages);
        }

        public static Challenge InProgressChallenge(int currentStage, int remainingTime, List<Stage> stages)
        {
            return new Challenge(currentStage, false, remainingTime, stages);
        }

        public int GetRewardForStage(int stageIndex)
        {
            return Stages[stageIndex].Reward;
        }
    }
}
