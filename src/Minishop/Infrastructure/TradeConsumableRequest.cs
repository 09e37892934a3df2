/*
 * JSON body for a trade, serialized as a single "consumable" field holding the server name of a
 * power-up currency.
 */
using Garvotor.Collections;
using Garvotor.Fenix.Inventory.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Minishop.Infrastructure
{
    public class TradeConsumableRequest
    {
        /// <summary>
        /// JsonProperty lets Newtonsoft serialize this private field.
        /// </summary>
        [JsonProperty("consumable")] private string consumable;

        public TradeConsumableRequest(Currency currency)
        {
            this.consumable = MapCurrencyToConsumable(currency);
        }

        private static string MapCurrencyToConsumable(Currency currency)
        {
            // Only the four power-ups have names here; Gold and Lives have no entry. Example:
            // Currency.Skips maps to "skip".
            Map<Currency, string> mapping = Map.Of(
                Entry.Create(Currency.Bombs, "bomb"),
                Entry.Create(Currency.Skips, "skip"),
                Entry.Create(Currency.DoubleGuesses, "double_guess"),
                Entry.Create(Currency.ExtraTimes, "extra_time")
            );
            return mapping[currency];
        }
    }
}
