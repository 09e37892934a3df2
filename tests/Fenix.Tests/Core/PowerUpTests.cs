/*
 * Drives the power-up actions of a CoreWorld and checks how each use is paid: from the item stock
 * first, then in gold at the game mode's price, and refused when neither covers it. A second test
 * checks that extra time can be bought only once until a new step starts.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Factories;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Core
{
    [TestFixture]
    public class PowerUpTests
    {
        private const int Stock = 12;

        /// <summary>
        /// Prices follow the world's settings: a bomb costs 20 in classic mode and 25 in streak
        /// mode, and battle mode charges the same 25.
        /// </summary>
        [TestCase(GameMode.CLASSIC, 20)]
        [TestCase(GameMode.STREAKS, 25)]
        [TestCase(GameMode.BATTLE, 25)]
        public void ABombIsPaidFromStockThenWithTheModesGoldPriceAndRefusedWhenNeitherCovers(GameMode mode, int price)
        {
            var world = new CoreWorld();
            var actions = world.Actions;
            actions.AddCurrency().Execute(Currency.Bombs, Stock, AddCurrency.Concept.Shop);
            // This is gold for exactly one purchase plus 5, and 5 is below either price, so a
            // second gold purchase must fail.
            actions.AddCurrency().Execute(Currency.Gold, price + 5, AddCurrency.Concept.Shop);
            var question = new Question(1, "?", new List<string> {"a", "b", "c", "d"}, AnswerOrdinal.Third, Category.History);

            for (var use = 0; use < Stock; use++)
            {
                var bombed = actions.BombPowerUp().Execute(question, mode).Value;
                // With the Third answer correct, a bomb must name two different wrong answers.
                Assert.That(new[] {bombed.First, bombed.Second}, Is.Unique.And.None.EqualTo(AnswerOrdinal.Third));
            }
            // All twelve uses came from stock, so no gold has been spent yet.
            Assert.That(world.Inventory.Get(Currency.Gold), Is.EqualTo(price + 5));
            Assert.That(actions.BombPowerUp().Execute(question, mode).HasValue, Is.True);
            // The thirteenth bomb is paid in gold, and price + 5 leaves 5; in classic mode, for
            // example, 25 - 20 = 5.
            Assert.That(world.Inventory.Get(Currency.Gold), Is.EqualTo(5));
            Assert.That(actions.BombPowerUp().Execute(question, mode).HasValue, Is.False);

            // Asked directly, the service reports the refusal against gold, with the bomb's price
            // and the 5 left.
            var refused = actions.PowerUpService().CanUsePowerUp(PowerUp.Bomb, mode);
            Assert.That((refused.Failed(), refused.substractedFrom, refused.amount, refused.balance),
                Is.EqualTo((true, SubstractedFrom.Gold, price, 5)));
            // The 12 stock uses and the one paid in gold are counted; the refused attempt is not.
            Assert.That(actions.PowerUpsUsed().Get().Count(powerUp => powerUp == PowerUp.Bomb), Is.EqualTo(Stock + 1));
            var spent = world.Consumables.Take().ToDictionary(used => used.Currency, used => used.Amount);
            // Spending is kept per currency: 12 bombs, and one bomb's price in gold.
            Assert.That(spent, Is.EqualTo(new Dictionary<Currency, int> {{Currency.Bombs, Stock}, {Currency.Gold, price}}));
        }

        [Test]
        public void ExtraTimeCanBeBoughtOncePerStep()
        {
            var actions = new CoreWorld().Actions;
            actions.AddCurrency().Execute(Currency.ExtraTimes, 2, AddCurrency.Concept.Shop);

            // The first buy draws from the two in stock. The second check then fails against the
            // stock although 1 is left, so the limit is per step, not the stock.
            Assert.That(actions.CanBuyExtraTime().Execute().Succeed(), Is.True);
            Assert.That(actions.ExtraTime().Execute(Category.Arts, "NORMAL"), Is.EqualTo(15));
            var again = actions.CanBuyExtraTime().Execute();
            Assert.That((again.Failed(), again.substractedFrom, again.balance), Is.EqualTo((true, SubstractedFrom.Stock, 1)));

            // Extra time becomes available again once a new step has started and the shared
            // pending game repository has been cleared.
            actions.StartStep().Execute(99);
            InfrastructureFactory.PendingGameRepository().Clear();
            Assert.That(actions.CanBuyExtraTime().Execute().Succeed(), Is.True);
        }
    }
}
