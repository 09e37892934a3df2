/*
 * Trades gold for a power-up through the minishop gateway and copies the returned balances into
 * the local inventory and metrics. Short gold returns an immediate Unit without any request, so
 * the result alone does not tell a skipped trade from a completed one. Otherwise gold, lives,
 * bombs, skips, double guesses and extra times all take the server's values as the response
 * arrives.
 */
using System;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Minishop.Core.Domain;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.Minishop.Core.Actions
{
    public class ExchangeGold
    {
        private readonly InventoryService inventoryService;
        private readonly MinishopGateway minishopGateway;
        private Metrics metrics;

        protected ExchangeGold()
        {
        }

        public ExchangeGold(
            InventoryService inventoryService,
            MinishopGateway minishopGateway,
            Metrics metrics)
        {
            this.inventoryService = inventoryService;
            this.minishopGateway = minishopGateway;
            this.metrics = metrics;
        }

        public virtual IObservable<Unit> Execute(MinishopItem purchasedItem)
        {
            int goldBalance = inventoryService.Get(Currency.Gold);
            // Example: with 30 gold and a price of 50 no request is made; at exactly 50 the trade
            // goes ahead. Price is used only for this check; the request sends only the item's
            // currency.
            if (goldBalance < purchasedItem.Price)
                return Observable.ReturnUnit();

            // The balances are copied in the caller's subscription: the request is cold, and a
            // second subscription would trade again.
            var observable = minishopGateway.TradeCurrency(purchasedItem.Currency).Do(inventory =>
            {
                inventoryService.Set(Currency.Gold, inventory.Gold);
                metrics.SetCurrencyBalance(Currency.Gold, inventory.Gold);

                // Lives is read through its Amount member, unlike the plain integer counts.
                inventoryService.Set(Currency.Lives, inventory.Lives.Amount);
                metrics.SetCurrencyBalance(Currency.Lives, inventory.Lives.Amount);

                inventoryService.Set(Currency.Bombs, inventory.Bombs);
                metrics.SetCurrencyBalance(Currency.Bombs, inventory.Bombs);

                inventoryService.Set(Currency.Skips, inventory.Skips);
                metrics.SetCurrencyBalance(Currency.Skips, inventory.Skips);

                inventoryService.Set(Currency.DoubleGuesses, inventory.DoubleGuesses);
                metrics.SetCurrencyBalance(Currency.DoubleGuesses, inventory.DoubleGuesses);

                inventoryService.Set(Currency.ExtraTimes, inventory.ExtraTimes);
                metrics.SetCurrencyBalance(Currency.ExtraTimes, inventory.ExtraTimes);
            });
            return observable.AsUnitObservable();
        }
    }
}
