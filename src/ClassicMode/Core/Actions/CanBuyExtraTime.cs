/*
 * Decides whether extra time can be bought in a classic game. The power-up service's receipt is
 * returned as it is unless ExtraTime already appears among the used power-ups. In that case a copy
 * with the same source, amount and balance but a false final flag is returned.
 */
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.Shared.Core;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class CanBuyExtraTime
    {
        private readonly PowerUpsUsed powerUpsUsed;
        private readonly PowerUpService powerUpService;

        /// <summary>
        /// This parameterless constructor, together with the virtual Execute, lets a subclass
        /// override Execute without supplying dependencies.
        /// </summary>
        protected CanBuyExtraTime() { }

        public CanBuyExtraTime(PowerUpsUsed powerUpsUsed, PowerUpService powerUpService)
        {
            this.powerUpsUsed = powerUpsUsed;
            this.powerUpService = powerUpService;
        }
        
        public virtual SubstractReceipt Execute()
        {
            var canUsePowerUp = !powerUpsUsed.Get().Contains(PowerUps.PowerUp.ExtraTime);
            // The service is queried even when the power-up was already used, so the returned
            // receipt still carries its source, amount and balance.
            var substractReceipt = powerUpService.CanUsePowerUp(PowerUps.PowerUp.ExtraTime, GameMode.CLASSIC);
            return canUsePowerUp ? substractReceipt : new SubstractReceipt(substractReceipt.substractedFrom, substractReceipt.amount, substractReceipt.balance, false);
        }
    }
}
