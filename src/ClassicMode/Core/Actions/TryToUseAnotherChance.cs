/*
 * Pays gold for an extra chance in classic mode and returns whether it was granted. Execute checks
 * the balance, records metrics, charges the gold and counts the use, in that order.
 */
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class TryToUseAnotherChance
    {
        private readonly ConsumablesRepository consumablesRepository;
        private readonly HasEnoughCurrency hasEnoughCurrency;
        private readonly SubstractCurrency substractCurrency;
        private readonly AnotherChanceUsesRepository anotherChanceUsesRepository;
        private readonly Metrics metrics;

        protected TryToUseAnotherChance()
        {
        }

        public TryToUseAnotherChance(ConsumablesRepository consumablesRepository,
            HasEnoughCurrency hasEnoughCurrency, SubstractCurrency substractCurrency,
            AnotherChanceUsesRepository anotherChanceUsesRepository, Metrics metrics)
        {
            this.consumablesRepository = consumablesRepository;
            this.hasEnoughCurrency = hasEnoughCurrency;
            this.substractCurrency = substractCurrency;
            this.anotherChanceUsesRepository = anotherChanceUsesRepository;
            this.metrics = metrics;
        }

        public virtual bool Execute(int amountToPay)
        {
            // With too little gold, only the NotEnoughGold metric is recorded; no gold is taken
            // and the use count is unchanged.
            if (!hasEnoughCurrency.Execute(Currency.Gold, amountToPay))
            {
                metrics.NotEnoughGold();
                return false;
            }

            // Read before Use so the metric reports the count prior to this purchase. For example,
            // 2 earlier uses at a price of 10 are logged as 2 and 10.
            var amountOfUses = anotherChanceUsesRepository.Get();
            metrics.UseAnotherChance(amountOfUses, amountToPay, Metrics.Placement.ClassicGame);

            SubstractGold(amountToPay);
            anotherChanceUsesRepository.Use();

            return true;
        }

        private void SubstractGold(int amount)
        {
            substractCurrency.Execute(Currency.Gold, amount, SubstractedAt.ClassicModeAnotherChance);
            // The same amount is added to the consumables repository right after it is subtracted:
            // paying 10 subtracts 10 gold and adds 10 there.
            consumablesRepository.Add(Currency.Gold, amount);
        }
    }
}
