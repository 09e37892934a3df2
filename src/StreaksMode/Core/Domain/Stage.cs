/*
 * Pairs a required streak with a reward. Challenge reads the reward by stage index.
 */
namespace Garvotor.Fenix.StreaksMode.Core.Domain
{
    public class Stage
    {
        public readonly int RequiredStreak;
        public readonly int Reward;

        public Stage(int requiredStreak, int reward)
        {
            RequiredStreak = requiredStreak;
            Reward = reward;
        }
    }
}
