/*
 * Spends or checks a power-up by trying the player's own stock of it first, and pays in gold only
 * when the stock check fails. Both paths return a SubstractReceipt, and the caller sees only the
 * receipt of the last substractor tried. Costs come from the gold substractor alone.
 */
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.PowerUps.Substractors;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.PowerUps
{
    public class PowerUpService
    {
        private readonly StockSubstractor stockSubstractor;
        private readonly GoldSubstractor goldSubstractor;

        protected PowerUpService()
        {
        }

        public PowerUpService(StockSubstractor stockSubstractor, GoldSubstractor goldSubstractor)
        {
            this.stockSubstractor = stockSubstractor;
            this.goldSubstractor = goldSubstractor;
        }

        /// <summary>
        /// The gold receipt is returned as it is, so when both stock and gold fail the caller gets
        /// the gold failure, not the stock one.
        /// </summary>
        public virtual SubstractReceipt UsePowerUp(PowerUp powerUp, Category category, GameMode gameMode,
            string stepType = null)
        {
            var receipt = stockSubstractor.Handle(powerUp, category, gameMode, stepType);
            if (receipt.Succeed())
                return receipt;

            var goldReceipt = goldSubstractor.Handle(powerUp, category, gameMode, stepType);
            return goldReceipt;
        }

        /// <summary>
        /// Nothing is subtracted here. The game mode matters only for the gold fallback, because
        /// the gold price depends on it.
        /// </summary>
        public virtual SubstractReceipt CanUsePowerUp(PowerUp powerUp, GameMode gameMode)
        {
            var receipt = stockSubstractor.CanHandle(powerUp);
            if (receipt.Succeed())
                return receipt;

            var goldReceipt = goldSubstractor.CanHandle(powerUp, gameMode);
            return goldReceipt;
        }

        /// <summary>
        /// Only gold has a configured price, so asking for any other currency, including the stock
        /// currencies, yields 0.
        /// </summary>
        public virtual int GetCost(PowerUp powerUp, Inventory.Core.Domain.Currency currency, GameMode gameMode)
        {
            if (currency.Equals(Inventory.Core.Domain.Currency.Gold))
                return goldSubstractor.GetCost(powerUp, gameMode);

            return 0;
        }
    }
}
