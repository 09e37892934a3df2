using System.Collections.Generic;

namespace Garvotor.Fenix.RewardRoulette.Core.Domain
{
    /// <summary>
    /// The wheel offered after one game: how it is unlocked and the rewards on its slots.
    /// </summary>
    public class Roulette
    {
        public RouletteType Type { get; private set; }
        public List<Reward> Rewards { get; private set; }

        public Roulette(RouletteType type, List<Reward> rewards)
        {
            Type = type;
            Rewards = rewards;
        }
    }
}
