/*
 * Pairs a base reward with a bonus, and Total adds them; for example, 100 and 20 give 120. Only
 * Bonus can be changed after construction.
 */
namespace Garvotor.Fenix.StreaksMode.Core.Domain
{
    public class Reward
    {
        public Reward(int reward, int bonus)
        {
            SubTotal = reward;
            Bonus = bonus;
        }

        public int SubTotal { get; private set; }
        public int Bonus { get; set; }

        public int Total()
        {
            return SubTotal + Bonus;
        }
    }
}
