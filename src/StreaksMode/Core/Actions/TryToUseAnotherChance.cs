/*
 * Buys an extra chance with gold. It checks the balance, charges the price, counts the use and
 * records the spent gold as a consumable for the next SendGuesses call. It also flags the latest
 * guess, so the request reports second_chance_used. Stage and streak are used only for metrics.
 */
using System.Linq;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.StreaksMode.Core.Actions
{
    public class TryToUseAnotherChance
    {
        private readonly GameRepository gameRepository;
        
        private readonly ConsumablesRepository consumablesRepository;
        private readonly HasEnoughCurrency hasEnoughCurrency;
        private readonly SubstractCurrency substractCurrency;
        
        private readonly AnotherChanceUsesRepository anotherChanceUsesRepository;

        private readonly Metrics metrics;
        

        protected TryToUseAnotherChance() {}
        
        public TryToUseAnotherChance(GameRepository gameRepository, 
                                     ConsumablesRepository consumablesRepository, 
                                     HasEnoughCurrency hasEnoughCurrency, 
                                     SubstractCurrency substractCurrency, 
                                     AnotherChanceUsesRepository anotherChanceUsesRepository, 
                                     Metrics metrics)
        {
            this.gameRepository = gameRepository;
            this.consumablesRepository = consumablesRepository;
            this.hasEnoughCurrency = hasEnoughCurrency;
            this.substractCurrency = substractCurrency;
            this.anotherChanceUsesRepository = anotherChanceUsesRepository;
            this.metrics = metrics;
        }

        public virtual bool Execute(int currentStage, int currentStreak, int amountToPay)
        {
            // With too little gold, only a metric is logged and false is returned; no count, gold
            // or guess changes.
            if (!hasEnoughCurrency.Execute(Currency.Gold, amountToPay))
            {
                metrics.NotEnoughGold();
                return false;
            }

            // Read before Use, so the metric gets the count from before this purchase. For
            // example, with 2 earlier uses it reports 2.
            int anotherChanceUses = anotherChanceUsesRepository.Get();
            
            metrics.UseAnotherChanceFromStreaksMode(anotherChanceUses, amountToPay, currentStage, currentStreak);
            SubstractGold(amountToPay);
            anotherChanceUsesRepository.Use();
            
            var game = gameRepository.Get();
            // Marks the most recent guess, so a guess must already exist. Last throws
            // InvalidOperationException on an empty history, and by that point the gold has
            // already been taken.
            game.GuessesHistory().Last().UseAnotherChance();
            
            return true;
        }
        
        private void SubstractGold(int amount)
        {
            substractCurrency.Execute(Currency.Gold, amount, SubstractedAt.StreaksModeAnotherChance);
            // Adding the amount to the consumables repository lets SendGuesses include it in its
            // request.
            consumablesRepository.Add(Currency.Gold, amount);
        }
    }
}
