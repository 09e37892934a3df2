/*
 * Translates a power-up into the inventory currency that holds its stock, using a fixed four-entry
 * map that is rebuilt on every call.
 */
using System;
using Garvotor.Collections;
using Garvotor.Fenix.Inventory.Core.Domain;
using Functional.Maybe;
using Currency = Garvotor.Fenix.Inventory.Core.Domain.Currency;

namespace Garvotor.Fenix.PowerUps
{
    public static class CurrencyMapper
    {
        public static Currency Map(PowerUp powerUp)
        {
            var map = Garvotor.Collections.Map.Of(
                Entry.Create(PowerUp.Bomb, Currency.Bombs),
                Entry.Create(PowerUp.DoubleGuess, Currency.DoubleGuesses),
                Entry.Create(PowerUp.Skip, Currency.Skips),
                Entry.Create(PowerUp.ExtraTime, Currency.ExtraTimes)
            );
            // A power-up with no entry in the map reaches the OrElse fallback, which throws the
            // ArgumentException instead of returning a currency.
            return map.Get(powerUp).OrElse(() => new ArgumentException());
        }
    }
}
