/*
 * Immutable minishop offer: the currency bought, units per purchase, gold price, and the player's
 * balance of that currency when the offer was built.
 */
using Garvotor.Fenix.Inventory.Core.Domain;

namespace Garvotor.Fenix.Minishop.Core.Domain
{
    public class MinishopItem
    {
        public readonly Currency Currency;
        public readonly int Amount;
        public readonly int Price;
        /// <summary>
        /// A snapshot taken by MinishopService; it does not follow later trades.
        /// </summary>
        public readonly int Balance;

        public MinishopItem(Currency currency, int amount, int price, int balance)
        {
            Currency = currency;
            Amount = amount;
            Price = price;
            Balance = balance;
        }
    }
}
