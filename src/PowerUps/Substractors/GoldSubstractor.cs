/*
 * Pays for a power-up with gold when the player's stock check fails. The price is read from app
 * settings for the game mode and checked against the gold balance. On success the gold is
 * subtracted and the use is recorded in metrics, the used power-up list and the consumables
 * repository. Handle runs CanHandle first, so the check and the spend use the same price rule.
 */
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.PowerUps.Substractors
{
    public class GoldSubstractor : CurrencySubstractor
    {
        /// <summary>
        /// Tags every receipt and metric from this class as paid with gold.
        /// </summary>
        private const SubstractedFrom SubstractedFrom = Inventory.Core.Actions.SubstractedFrom.Gold;
        private readonly ConsumablesRepository consumablesRepository;
        private readonly SubstractCurrency substractCurrency;
        private readonly HasEnoughCurrency hasEnoughCurrency;
        private readonly GetCurrency getCurrency;
        private readonly AppSettingsService appSettingsService;
        private readonly PowerUpsUsed powerUpsUsed;
        private readonly Metrics metrics;

        protected GoldSubstractor()
        {
        }

        public GoldSubstractor(SubstractCurrency substractCurrency, HasEnoughCurrency hasEnoughCurrency,
            GetCurrency getCurrency,
            AppSettingsService appSettingsService, PowerUpsUsed powerUpsUsed, ConsumablesRepository consumablesRepository,
            Metrics metrics)
        {
            this.consumablesRepository = consumablesRepository;
            this.substractCurrency = substractCurrency;
            this.hasEnoughCurrency = hasEnoughCurrency;
            this.getCurrency = getCurrency;
            this.appSettingsService = appSettingsService;
            this.powerUpsUsed = powerUpsUsed;
            this.metrics = metrics;
        }


        /// <summary>
        /// The receipt carries the price, the balance read before any subtraction, and the success
        /// flag from HasEnough. Only the failing path reports NotEnoughGold to metrics.
        /// </summary>
        public virtual SubstractReceipt CanHandle(PowerUp powerUp, GameMode gameMode)
        {
            var cost = GetCost(powerUp, gameMode);
            var balance = getCurrency.Execute(Inventory.Core.Domain.Currency.Gold);
            if (HasEnough(cost))
                return new SubstractReceipt(SubstractedFrom, cost, balance, true);

            metrics.NotEnoughGold();
            return new SubstractReceipt(SubstractedFrom, cost, balance, false);
        }

        /// <summary>
        /// The check runs first so nothing is spent or recorded on a shortfall. The receipt
        /// returned is the one built before payment, so its balance is the gold held before this
        /// cost was taken.
        /// </summary>
        public virtual SubstractReceipt Handle(PowerUp powerUp, Category category, GameMode gameMode,
            string stepType = null)
        {
            var cost = GetCost(powerUp, gameMode);
            var receipt = CanHandle(powerUp, gameMode);
            if (receipt.Failed())
                return receipt;

            metrics.UsePowerUp(powerUp, category, SubstractedFrom, gameMode, stepType);
            var conceptByGameMode = GetConceptByGameMode(gameMode);

            // The concept derived from the game mode is passed along so the subtraction is filed
            // as classic, streaks or battle power-up spending.
            substractCurrency.Execute(
                Inventory.Core.Domain.Currency.Gold,
                cost,
                conceptByGameMode);

            powerUpsUsed.Add(powerUp);

            // The same gold amount is also recorded as consumed in the consumables repository.
            consumablesRepository.Add(Inventory.Core.Domain.Currency.Gold, cost);
            return receipt;
        }

        /// <summary>
        /// Reads the settings on every call, so a change there applies to the next use.
        /// </summary>
        public int GetCost(PowerUp powerUp, GameMode mode)
        {
            var config = appSettingsService.Get();
            // Only CLASSIC uses the classic price table. STREAKS, BATTLE and any other mode use
            // the streaks table.
            var cost = mode.Equals(GameMode.CLASSIC)
                ? config.ClassicMode.PowerUpsConfig
                : config.StreaksMode.PowerUpsConfig;

            return cost.items[powerUp];
        }

        /// <summary>
        /// Delegates the comparison to HasEnoughCurrency, with gold as the currency.
        /// </summary>
        private bool HasEnough(int amount)
        {
            return hasEnoughCurrency.Execute(Inventory.Core.Domain.Currency.Gold, amount);
        }
    }
}
