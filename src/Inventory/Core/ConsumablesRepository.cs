/*
 * Accumulates consumable amounts in device storage and hands them back in one batch. Add adds to a
 * running total per currency, and Take returns every total as a ConsumableUsed entry and clears
 * the stored data. Stocks is the JSON-serialized container that UnityStocksRepository persists.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Infraestructure;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Inventory.Core
{
    public class ConsumablesRepository
    {
        private readonly UnityStocksRepository unityStocksRepository;

        public ConsumablesRepository()
        {
        }

        public ConsumablesRepository(UnityStocksRepository unityStocksRepository)
        {
            this.unityStocksRepository = unityStocksRepository;
        }

        public class Stocks
        {
            /// <summary>
            /// A private field marked for Json.NET, so the dictionary is written and read back
            /// under the name stocks.
            /// </summary>
            [JsonProperty("stocks")]
            readonly Dictionary<Currency, int> stocks;

            public Stocks()
            {
                this.stocks = new Dictionary<Currency, int>();
            }

            public virtual void Add(Currency currency, int amount)
            {
                // Adds to the existing total; for example, 2 bombs then 3 bombs store 5, and a
                // missing currency starts from zero.
                this.stocks[currency] = (this.Get(currency) + amount);
            }

            public int Get(Currency currency)
            {
                var There_Is_Stock_Of_The_Consumable = stocks.ContainsKey(currency);
                return There_Is_Stock_Of_The_Consumable ? stocks[currency] : 0;
            }

            public List<ConsumableUsed> GetConsumables()
            {
                return this.stocks
                    .Select(currency => new ConsumableUsed(currency.Key, currency.Value))
                    .ToList();
            }
        }

        public class ConsumableUsed
        {
            public readonly Currency Currency;

            public int Amount;

            public ConsumableUsed(Currency currency, int amount)
            {
                Currency = currency;
                Amount = amount;
            }
        }

        public virtual void Add(Currency currency, int amount)
        {
            unityStocksRepository.Add(currency, amount);
        }

        public virtual List<ConsumableUsed> Take()
        {
            // Take clears the stored stocks, so a second call returns an empty list until
            // something is added again.
            var stocks = unityStocksRepository.Take();
            return stocks.GetConsumables();
        }
    }
}
