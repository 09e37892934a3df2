/*
 * Immutable currency-and-amount pair; a default value holds the default currency and 0.
 */
using Garvotor.Fenix.Inventory.Core.Domain;

namespace Garvotor.Fenix.BattleMode.Core.Domain {
    public struct BattleReward {
        public readonly Currency currency;
        public readonly int amount;

        public BattleReward(Currency currency, int amount) {
            this.currency = currency;
            this.amount = amount;
        }
    }
}
