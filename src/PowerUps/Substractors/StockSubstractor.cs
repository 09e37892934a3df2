/*
 * Spends one unit of the power-up's own currency from the player's stock, for example one Bombs
 * unit for a Bomb. CurrencyMapper picks the currency and HasEnoughCurrency checks that at least
 * one unit is held. On success the unit is subtracted and the use is recorded in metrics, the used
 * power-up list and the consumables repository. PowerUpService tries this class before falling
 * back to gold.
 */
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.PowerUps.Substractors
{
    public class StockSubstractor : CurrencySubstractor
    {
        private const SubstractedFrom SubstractedFrom = Inventory.Core.Actions.SubstractedFrom.Stock;
        /// <summary>
        /// Every use takes exactly one unit of stock.
        /// </summary>
        private const int AMOUNT = 1;
        private readonly ConsumablesRepository consumablesRepository;
        private readonly SubstractCurrency substractCurrency;
        private readonly HasEnoughCurrency hasEnoughCurrency;
        private readonly GetCurrency getCurrency;
        private readonly PowerUpsUsed powerUpsUsed;
        private readonly Metrics metrics;

        protected StockSubstractor()
        {
        }

        public StockSubstractor(SubstractCurrency substractCurrency, HasEnoughCurrency hasEnoughCurrency,
            GetCurrency getCurrency, PowerUpsUsed powerUpsUsed, ConsumablesRepository consumablesRepository,
            Metrics metrics)
        {
            this.consumablesRepository = consumablesRepository;
            this.substractCurrency = substractCurrency;
            this.hasEnoughCurrency = hasEnoughCurrency;
            this.getCurrency = getCurrency;
            this.powerUpsUsed = powerUpsUsed;
            this.metrics = metrics;
        }

        /// <summary>
        /// The receipt's success flag is true when at least AMOUNT units are held. Unlike the gold
        /// path, a shortfall reports nothing to metrics. A power-up that CurrencyMapper does not
        /// know throws before any check is made.
        /// </summary>
        public virtual SubstractReceipt CanHandle(PowerUp powerUp)
        {
            var currency = CurrencyMapper.Map(powerUp);
            var hasEnough = hasEnoughCurrency.Execute(currency, AMOUNT);
            var balance = GetBalance(currency);
            return new SubstractReceipt(SubstractedFrom, AMOUNT, balance, hasEnough);
        }

        /// <summary>
        /// Nothing is subtracted or recorded when the check fails. On success the returned receipt
        /// holds the balance read before the unit was taken, so with 3 bombs held the receipt shows
        /// a balance of 3.
        /// </summary>
        public virtual SubstractReceipt Handle(PowerUp powerUp, Category category, GameMode gameMode,
            string stepType = null)
        {
            var receipt = CanHandle(powerUp);
            if (receipt.Failed())
                return receipt;

            metrics.UsePowerUp(powerUp, category, SubstractedFrom, gameMode, stepType);
            var conceptByGameMode = GetConceptByGameMode(gameMode);

            substractCurrency.Execute(
                CurrencyMapper.Map(powerUp),
                AMOUNT,
                conceptByGameMode);

            powerUpsUsed.Add(powerUp);

            // The literal 1 equals AMOUNT, so the repository records the same single unit that was
            // subtracted.
            consumablesRepository.Add(CurrencyMapper.Map(powerUp), 1);
            return receipt;
        }


        private int GetBalance(Inventory.Core.Domain.Currency currency)
        {
            return getCurrency.Execute(currency);
        }
    }
}
