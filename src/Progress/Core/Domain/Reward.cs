/*
 * Immutable pair of a currency and the amount of it that a stage grants, built from the server's
 * reward entries.
 */
namespace Garvotor.Fenix.Progress.Core.Domain
{
    public struct Reward
    {
        public readonly Inventory.Core.Domain.Currency currency;
        public readonly int amount;

        public Reward(Inventory.Core.Domain.Currency currency, int amount)
        {
            this.currency = currency;
            this.amount = amount;
        }
    }
}
