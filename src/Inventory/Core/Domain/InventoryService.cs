/*
 * Keeps the local currency balances, feature flags and lives record. It emits InventoryHasChanged
 * after each balance write and each lives update. Add and Substract are built on Get and Set, so
 * every change goes through the same negative check and event. Lives are exempt from spending
 * checks while the stored lives record is unlimited.
 */
using System;
using Garvotor.Collections;
using Garvotor.Fenix.Inventory.Core.Actions.Messages;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Inventory.Core.Domain
{
    public class InventoryService
    {
        private readonly ISubject<Unit> eventEmitter = new Subject<Unit>();

        /// <summary>
        /// A currency that was never set reads as zero through Get.
        /// </summary>
        private Map<Currency, int> stocks;

        private Actions.Messages.Features features;

        private Actions.Messages.Inventory.LivesInventory lives;

        public InventoryService()
        {
            stocks = Map.Empty<Currency, int>();
        }

        public IObservable<Unit> InventoryHasChanged
        {
            get { return eventEmitter; }
        }

        public virtual void Set(Currency currency, int amount)
        {
            ThrowIfNegative(amount);
            // Overwrites rather than adds; Add passes in the summed value.
            stocks[currency] = amount;
            eventEmitter.OnNext(Unit.Default);
        }

        public virtual void Set(Actions.Messages.Features features)
        {
            // Stores the features without emitting a change event.
            this.features = features;
        }

        public virtual Actions.Messages.Features GetFeatures()
        {
            return features;
        }

        public virtual int Get(Currency currency)
        {
            return stocks.Get(currency).OrElse(0);
        }

        public virtual bool HasEnough(Currency currency, int amount)
        {
            // Unlimited lives pass any amount; for example, HasEnough(Lives, 100) is true even
            // with 0 lives.
            if (currency == Currency.Lives && HasInfiniteLives())
            {
                return true;
            }

            return Get(currency) >= amount;
        }

        public virtual void Add(Currency currency, int amount)
        {
            ThrowIfNegative(amount);
            Set(currency, Get(currency) + amount);
        }

        public virtual void Substract(Currency currency, int amount)
        {
            // Spending lives while they are unlimited does nothing: the balance stays and no event
            // fires.
            if (currency == Currency.Lives && HasInfiniteLives())
            {
                return;
            }

            ThrowIfNegative(amount);

            var actualAmount = Get(currency);
            var newAmount = actualAmount - amount;

            // Rejects an overdraft without changing the balance; for example, 3 gold minus 5 gives
            // -2 and throws NotEnoughCurrencyException.
            if (newAmount < 0)
            {
                throw new NotEnoughCurrencyException(currency);
            }

            Set(currency, newAmount);
        }

        private static void ThrowIfNegative(int amount)
        {
            if (amount < 0)
            {
                throw new NegativeCurrencyException();
            }
        }

        public virtual bool HasInfiniteLives()
        {
            // Reports false until SetInventoryLives stores a record.
            return lives.ToMaybe().Select(live => live.Unlimited).OrElse(false);
        }

        public virtual int GetLivesLimit()
        {
            return lives.Limit;
        }

        public virtual void SetInventoryLives(Actions.Messages.Inventory.LivesInventory lives)
        {
            this.lives = lives;
            eventEmitter.OnNext(Unit.Default);
        }
    }

    public class NotEnoughCurrencyException : Exception
    {
        public NotEnoughCurrencyException(Currency currency)
            : base("Not enough " + currency)
        {
        }

        public NotEnoughCurrencyException()
        {
        }
    }

    public class NegativeCurrencyException : Exception
    {
        public NegativeCurrencyException()
        {
        }
    }
}
