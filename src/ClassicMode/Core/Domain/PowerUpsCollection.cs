using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.PowerUps;

namespace Garvotor.Fenix.ClassicMode.Core.Domain
{
    /// <summary>
    /// The power-ups used in a step, in the order they were used.
    /// </summary>
    public class PowerUpsCollection
    {
        private readonly List<PowerUpItem> items;

        public PowerUpsCollection() : this(new List<PowerUpItem>())
        {
        }

        public PowerUpsCollection(List<PowerUpItem> items)
        {
            this.items = items;
        }

        public void Add(PowerUp powerUp)
        {
            items.Add(new PowerUpItem(powerUp));
        }

        public List<PowerUp> GetPowerUps()
        {
            return items.Select(item => item.PowerUp).ToList();
        }

        public List<PowerUpItem> GetItems()
        {
            return items;
        }

        /// <summary>
        /// The copy has its own list, so later additions to either do not show in the other.
        /// </summary>
        public PowerUpsCollection Clone()
        {
            return new PowerUpsCollection(new List<PowerUpItem>(items));
        }

        /// <summary>
        /// Built from the power-ups in order, matching how PlayerGuess compares them.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return items.Aggregate(17, (hash, item) => hash * 397 ^ (int) item.PowerUp);
            }
        }
    }
}
