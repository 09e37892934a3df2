/*
 * Persists consumable stocks as a JSON string under one PlayerPrefs key. Add reads, changes and
 * writes back the whole object, and Take returns the stored object and deletes the key.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Garvotor.Fenix.Inventory.Core.Infraestructure
{
    public class UnityStocksRepository
    {
        private const string StocksKey = "Stocks";

        public UnityStocksRepository()
        {
        }

        public void Add(Domain.Currency currency, int amount)
        {
            var stocks = Find();
            stocks.Add(currency, amount);
            Save(stocks);
        }

        public ConsumablesRepository.Stocks Take()
        {
            var stocks = Find();
            // Deleted after reading, so the returned stocks are the only copy.
            Clear();
            return stocks;
        }

        ConsumablesRepository.Stocks Find()
        {
            // With no saved key, a fresh empty Stocks is used, so Add and Take work on first run.
            if (PlayerPrefs.HasKey(StocksKey))
            {
                return Load();
            }

            return new ConsumablesRepository.Stocks();
        }

        string SerializeStocks(ConsumablesRepository.Stocks stocks)
        {
            return JsonConvert.SerializeObject(stocks);
        }

        void Save(ConsumablesRepository.Stocks stocks)
        {
            var serializedStocks = SerializeStocks(stocks);
            PlayerPrefs.SetString(StocksKey, serializedStocks);
        }

        ConsumablesRepository.Stocks Load()
        {
            var inventoryJSON = PlayerPrefs.GetString(StocksKey);
            return JsonConvert.DeserializeObject<ConsumablesRepository.Stocks>(inventoryJSON);
        }

        void Clear()
        {
            PlayerPrefs.DeleteKey(StocksKey);
        }
    }
}
