/*
 * Tracks the power-ups used since the last Pop. Add appends to the current collection. Pop returns
 * a clone and starts a fresh, empty collection, so later adds never reach the returned one.
 */
using System.Collections.Generic;
using Garvotor.Fenix.PowerUps;

namespace Garvotor.Fenix.ClassicMode.Core.Domain
{
    public class PowerUpsUsed
    {
        private PowerUpsCollection collection;

        public PowerUpsUsed()
        {
            collection = new PowerUpsCollection();
        }

        public virtual void Add(PowerUp powerUp)
        {
            collection.Add(powerUp);
        }

        public virtual List<PowerUp> Get()
        {
            return collection.GetPowerUps();
        }

        /// <summary>
        /// Returns the live collection, not a copy.
        /// </summary>
        public virtual PowerUpsCollection GetItems()
        {
            return collection;
        }

        public virtual PowerUpsCollection Pop()
        {
            PowerUpsCollection powerUps = collection.Clone();
            collection = new PowerUpsCollection();
            return powerUps;
        }
    }
}
