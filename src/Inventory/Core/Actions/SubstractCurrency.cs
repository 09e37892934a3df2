/*
 * Spends currency from the local inventory, records the spend in metrics, and for lives asks the
 * refill service to react. Also defines a receipt type that carries the result of a subtraction.
 */
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public class SubstractCurrency
    {
        private readonly InventoryService inventoryService;
        private readonly LivesRefillService livesRefillService;
        private readonly Metrics metrics;

        protected SubstractCurrency()
        {
        }

        public SubstractCurrency(InventoryService anInventoryService, LivesRefillService aLivesRefillService, Metrics theMetrics)
        {
            inventoryService = anInventoryService;
            livesRefillService = aLivesRefillService;
            metrics = theMetrics;
        }


        public virtual void Execute(Currency currency, int amount, SubstractedAt concept)
        {
            // Throws NotEnoughCurrencyException or NegativeCurrencyException before any metric is
            // sent, so a failed spend is never reported.
            inventoryService.Substract(currency, amount);
            // Runs after the subtraction, so the reported balance is the new one; for example, 10
            // gold minus 3 reports 7.
            metrics.CurrencySpent(currency, amount, inventoryService.Get(currency), concept);

            if (currency.Equals(Currency.Lives))
            {
                // Only lives trigger this, and the service resyncs only if the last sync reported
                // full lives.
                livesRefillService.ReactToSpentLife();
            }
        }
    }


    public class SubstractReceipt
    {
        public readonly SubstractedFrom substractedFrom;
        public readonly int amount;
        public readonly int balance;
        private readonly bool success;

        public SubstractReceipt(SubstractedFrom substractedFrom, int amount, int balance, bool success)
        {
            this.substractedFrom = substractedFrom;
            this.amount = amount;
            this.balance = balance;
            this.success = success;
        }

        /// <summary>
        /// Succeed and Failed always return opposite values of the same flag.
        /// </summary>
        public bool Succeed()
        {
            return success;
        }

        public bool Failed()
        {
            return !success;
        }
    }
}
