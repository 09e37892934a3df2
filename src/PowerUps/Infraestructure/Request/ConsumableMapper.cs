/*
 * Maps Currency values to the string keys used in consumable requests, and back again. Both maps
 * are built from the same six constants, so each direction mirrors the other. A value with no
 * entry makes the lookup throw instead of returning a default.
 */
using System;
using Garvotor.Collections;
using Garvotor.Fenix.Inventory.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.PowerUps.Infraestructure.Request
{
	public class ConsumableMapper
	{
		readonly Map<Currency, string> currencyToKey;
		readonly Map<string, Currency> keyToCurrency;
		
		const string bomb = "bomb";
		const string doubleGuess = "double_guess";
		const string skipQuestion = "skip";
		const string extraTime = "extra_time";
		const string live = "live";
		const string gold = "gold";

		public ConsumableMapper()
		{
			// A new currency needs an entry in both maps, or one direction of the lookup fails.
			currencyToKey = Map.Of(Entry.Create(Currency.Bombs, bomb),
				Entry.Create(Currency.DoubleGuesses, doubleGuess),
				Entry.Create(Currency.Skips, skipQuestion),
				Entry.Create(Currency.ExtraTimes, extraTime),
				Entry.Create(Currency.Lives, live),
				Entry.Create(Currency.Gold, gold));
			keyToCurrency = Map.Of(Entry.Create(bomb, Currency.Bombs),
				Entry.Create(doubleGuess, Currency.DoubleGuesses),
				Entry.Create(skipQuestion, Currency.Skips),
				Entry.Create(extraTime, Currency.ExtraTimes),
				Entry.Create(live, Currency.Lives),
				Entry.Create(gold, Currency.Gold));
		}
		
		public string MapToKey(Currency currency)
		{
			// OrElse throws the supplied exception when the currency has no key.
			return this.currencyToKey.Get(currency)
				.OrElse(() => new Exception("Consumable not found!"));
		}

		public Currency MapToCurrency(string key)
		{
			// Keys are compared exactly, so a key in a different case is not found.
			return this.keyToCurrency.Get(key)
				.OrElse(() => new Exception("Consumable key not found!"));
		}
	}
}
