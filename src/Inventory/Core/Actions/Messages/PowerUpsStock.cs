/*
 * Read-only wrapper over a power-up count map that reports zero for any power-up missing from the
 * map.
 */
using Garvotor.Collections;
using Garvotor.Fenix.PowerUps;
using Functional.Maybe;

namespace Garvotor.Fenix.Inventory.Core.Actions.Messages
{
    public class PowerUpsStock
    {
        private readonly Map<PowerUp, int> stock;

        public PowerUpsStock(Map<PowerUp, int> stock)
        {
            this.stock = stock;
        }

        public int GetStock(PowerUp powerUp)
        {
            return stock.Get(powerUp).OrElse(0);
        }
    }
}
