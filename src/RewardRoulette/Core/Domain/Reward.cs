namespace Garvotor.Fenix.RewardRoulette.Core.Domain
{
    /// <summary>
    /// One roulette slot, or the slot won by a spin.
    /// </summary>
    public class Reward
    {
        public RewardType Type { get; private set; }
        public int Quantity { get; private set; }

        public Reward(RewardType type, int quantity)
        {
            Type = type;
            Quantity = quantity;
        }
    }
}
