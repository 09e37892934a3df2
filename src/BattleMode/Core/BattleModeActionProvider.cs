/*
 * Builds one TryToUseAnotherChance from the given dependencies at construction and exposes that
 * single instance for the provider's whole lifetime.
 */
using Garvotor.Fenix.BattleMode.Core.Actions;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.BattleMode.Core {
    public class BattleModeActionProvider {
        /// <summary>
        /// Only the constructor assigns it, so every caller shares the same action object.
        /// </summary>
        public TryToUseAnotherChance TryToUseAnotherChance {
            get;
            private set;
        }

        public BattleModeActionProvider(ConsumablesRepository consumablesRepository,
            HasEnoughCurrency hasEnoughCurrency, SubstractCurrency substractCurrency,
            AnotherChanceUsesRepository anotherChanceUsesRepository, Metrics metrics) {
            this.TryToUseAnotherChance = new TryToUseAnotherChance(consumablesRepository, hasEnoughCurrency,
                substractCurrency, anotherChanceUsesRepository, metrics);
        }
    }
}
