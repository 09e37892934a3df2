/*
 * JSON shape of one stage reward, a currency name and a quantity, which is converted into a domain
 * Reward.
 */
using System;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Progress.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Progress.Infrastructure
{
    public class RewardResponse
    {
        [JsonProperty("type")] public string currency;

        [JsonProperty("quantity")] public int amount;

        public Reward ToReward()
        {
            return new Reward(ToCurrency(currency), amount);
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "live" maps to Lives but "Live" does not. Any
        /// other string, or a missing type, throws an Exception that names the value.
        /// </summary>
        private Inventory.Core.Domain.Currency ToCurrency(string stringCurrency)
        {
            if (stringCurrency == "live")
                return Inventory.Core.Domain.Currency.Lives;
            if (stringCurrency == "bomb")
                return Inventory.Core.Domain.Currency.Bombs;
            if (stringCurrency == "skip")
                return Inventory.Core.Domain.Currency.Skips;
            if (stringCurrency == "double_guess")
                return Inventory.Core.Domain.Currency.DoubleGuesses;
            if (stringCurrency == "extra_time")
                return Inventory.Core.Domain.Currency.ExtraTimes;
            if (stringCurrency == "gold")
                return Inventory.Core.Domain.Currency.Gold;

            throw new Exception("Invalid currency: " + stringCurrency);
        }
    }
}
