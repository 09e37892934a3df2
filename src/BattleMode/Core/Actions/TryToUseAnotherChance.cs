/*
 * Lets the player pay gold for another chance in battle mode. With enough gold it records a
 * metric, takes the gold and counts one more use; without it, it reports the shortfall and changes
 * nothing.
 */
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.BattleMode.Core.Actions {
    public class TryToUseAnotherChance {
        private readonly ConsumablesRepository consumablesRepository;
        private readonly HasEnoughCurrency hasEnoughCurrency;
        private readonly SubstractCurrency substractCurrency;
        private readonly AnotherChanceUsesRepository anotherChanceUsesRepository;
        private readonly Metrics metrics;

        protected TryToUseAnotherChance() {
        }

        public TryToUseAnotherChance(ConsumablesRepository consumablesRepository,
            HasEnoughCurrency hasEnoughCurrency, SubstractCurrency substractCurrency,
            AnotherChanceUsesRepository anotherChanceUsesRepository, Metrics metrics) {
            this.consumablesRepository = consumablesRepository;
            this.hasEnoughCurrency = hasEnoughCurrency;
            this.substractCurrency = substractCurrency;
            this.anotherChanceUsesRepository = anotherChanceUsesRepository;
            this.metrics = metrics;
        }

        /// <summary>
        /// Returns false before any repository is touched when gold is short. The use count is read
        /// before Use is called, so the metric gets the count from before this use. For example,
        /// with 2 earlier uses and a price of 50, the metric receives 2 and 50, and only then does
        /// the count move on.
        /// </summary>
        public virtual bool Execute(int amountToPay) {
            if (!hasEnoughCurrency.Execute(Currency.Gold, amountToPay)) {
                metrics.NotEnoughGold();
                return false;
            }

            var timesAlreadyUsed = anotherChanceUsesRepository.Get();
            metrics.UseAnotherChance(timesAlreadyUsed, amountToPay, Metrics.Placement.BattleMode);
            SubstractGold(amountToPay);
            anotherChanceUsesRepository.Use();
            return true;
        }

        private void SubstractGold(int amount) {
            substractCurrency.Execute(Currency.Gold, amount, SubstractedAt.BattleModeAnotherChance);
            consumablesRepository.Add(Currency.Gold, amount);
        }
    }
}
