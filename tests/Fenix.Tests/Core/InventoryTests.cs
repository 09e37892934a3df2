/*
 * Tests for gold, skips and lives balances and the lives refill countdown, each run in its own
 * CoreWorld. A test scripts the server's replies for GET /inventory or POST
 * /inventory/refill-lives, runs actions (async ones through CoreWorld.Run), then checks Inventory,
 * LivesRefill, scheduled notifications and the recorded Server.Requests. A reply must be scripted
 * before the action or frame that reads it.
 */
using System.Linq;
using System.Threading;
using Functional.Maybe;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Core
{
    [TestFixture]
    public class InventoryTests
    {
        /// <summary>
        /// Builds a single-quoted inventory body with fixed gold 12, bombs 3, skips 2, a lives
        /// limit of 5 and 30 seconds between refills. The seconds_until_refill key is left out when
        /// null, so InventoryJson(4, null) gives 4 lives and no countdown.
        /// </summary>
        private static string InventoryJson(int lives, int? secondsUntilRefill, bool infinite = false) =>
            "{'inventory':{'gold':{'amount':12},'bomb':{'amount':3},'skip':{'amount':2},'live':{'amount':" + lives +
            ",'infinite':" + infinite.ToString().ToLower() + "}},'refill':{'live':{'limit':5,'seconds_between_refills':30" +
            (secondsUntilRefill == null ? "" : ",'seconds_until_refill':" + secondsUntilRefill) + "}}}";

        [Test]
        public void BalancesAddUpAndASpendBeyondThemFailsWithoutTouchingThem()
        {
            var actions = new CoreWorld().Actions;
            actions.AddCurrency().Execute(Currency.Gold, 30, AddCurrency.Concept.Shop);
            actions.AddCurrency().Execute(Currency.Gold, 20, AddCurrency.Concept.WonGame);
            actions.SubstractCurrency().Execute(Currency.Gold, 15, SubstractedAt.Minishop);

            // 30 + 20 - 15 leaves 35, so 35 is enough and 36 is one too many.
            Assert.That(actions.HasEnoughCurrency().Execute(Currency.Gold, 35), Is.True);
            Assert.That(actions.HasEnoughCurrency().Execute(Currency.Gold, 36), Is.False);
            Assert.Throws<NotEnoughCurrencyException>(() =>
                actions.SubstractCurrency().Execute(Currency.Gold, 36, SubstractedAt.Minishop));
            Assert.Throws<NegativeCurrencyException>(() =>
                actions.AddCurrency().Execute(Currency.Gold, -1, AddCurrency.Concept.Shop));
            Assert.Throws<NegativeCurrencyException>(() =>
                actions.SubstractCurrency().Execute(Currency.Gold, -1, SubstractedAt.Minishop));
            // Neither the failed spend nor the negative amounts changed the 35.
            Assert.That(actions.GetCurrency().Execute(Currency.Gold), Is.EqualTo(35));
            // A currency that was never added reads 0.
            Assert.That(actions.GetCurrency().Execute(Currency.Skips), Is.EqualTo(0));
        }

        [Test]
        public void SynchronizingOverwritesEveryBalanceWithTheServersAndAMissingOneReadsZero()
        {
            var world = new CoreWorld();
            world.Actions.AddCurrency().Execute(Currency.Gold, 100, AddCurrency.Concept.Shop);
            world.Actions.AddCurrency().Execute(Currency.DoubleGuesses, 7, AddCurrency.Concept.Shop);
            world.Server.Reply("GET", "/inventory", InventoryJson(4, null));

            CoreWorld.Run(world.Actions.SynchronizeInventory().Execute());

            var balances = new[] {Currency.Gold, Currency.Bombs, Currency.Skips, Currency.DoubleGuesses, Currency.Lives}
                .Select(world.Inventory.Get);
            // The local gold of 100 becomes the server's 12. DoubleGuesses drops from 7 to 0
            // because the server body has no entry for it.
            Assert.That(balances, Is.EqualTo(new[] {12, 3, 2, 0, 4}));
            Assert.That(world.Inventory.GetLivesLimit(), Is.EqualTo(5));
        }

        [Test]
        public void TheRefillCountdownComesFromTheServerAndLivesAreResyncedWhenItEnds()
        {
            var world = new CoreWorld("lives_enabled");
            world.Server.Reply("GET", "/inventory", InventoryJson(2, 0));
            CoreWorld.Run(world.Actions.SynchronizeInventory().Execute());

            // One second of safety on top of the server's countdown; full after two more refills.
            Assert.That(world.LivesRefill.SecondsUntilNextRefill(), Is.EqualTo(1.ToMaybe()));
            // Going from 2 lives to the limit of 5 takes three refills: the first at 1 second,
            // then two more 30 seconds apart, so 1 + 60 = 61.
            Assert.That(world.Notifications.Scheduled, Is.EqualTo(new[] {"FullRefill 61"}));

            // Scripted before the countdown ends, so the resync reads 3 lives with no new
            // countdown.
            world.Server.Reply("GET", "/inventory", InventoryJson(3, null));
            // Sleeps in real time past the 1-second countdown, then runs up to 600 frames until
            // the resync lands.
            Thread.Sleep(1100);
            FrameLoop.RunUntil(() => world.Inventory.Get(Currency.Lives) == 3, 600);
            Assert.That(world.LivesRefill.SecondsUntilNextRefill().HasValue, Is.False);
        }

        /// <summary>
        /// With 5 lives the stock is at the limit, so spending one adds a second inventory read.
        /// With 4 lives only the initial sync reads.
        /// </summary>
        [TestCase(5, 2)]
        [TestCase(4, 1)]
        public void OnlyALifeSpentFromAFullStockAsksTheServerForTheCountdown(int lives, int inventoryReads)
        {
            var world = new CoreWorld("lives_enabled");
            world.Server.Reply("GET", "/inventory", InventoryJson(lives, null));
            CoreWorld.Run(world.Actions.SynchronizeInventory().Execute());
            // This is the body any re-read after the spend returns.
            world.Server.Reply("GET", "/inventory", InventoryJson(lives - 1, 299));

            world.Actions.SubstractCurrency().Execute(Currency.Lives, 1, SubstractedAt.ClassicModeLose);
            // Three frames let any re-read started by the spend run before the requests are
            // counted.
            for (var frame = 0; frame < 3; frame++)
                FrameLoop.Tick();

            Assert.That(world.Inventory.Get(Currency.Lives), Is.EqualTo(lives - 1));
            Assert.That(world.Server.Requests.Count(request => request == "GET /inventory"), Is.EqualTo(inventoryReads));
        }

        /// <summary>
        /// The cases are: lives on with 0 lives can't play; with 1 life it can; 0 lives marked
        /// infinite can; lives off with 0 can.
        /// </summary>
        [TestCase(true, 0, false, false)]
        [TestCase(true, 1, false, true)]
        [TestCase(true, 0, true, true)]
        [TestCase(false, 0, false, true)]
        public void PlayingNeedsALifeUnlessLivesAreUnlimitedOrOff(bool livesOn, int lives, bool infinite, bool canPlay)
        {
            var world = livesOn ? new CoreWorld("lives_enabled") : new CoreWorld();
            world.Server.Reply("GET", "/inventory", InventoryJson(lives, null, infinite));
            CoreWorld.Run(world.Actions.SynchronizeInventory().Execute());

            Assert.That(world.Actions.HasEnoughLives().Execute(), Is.EqualTo(canPlay));
            if (infinite)
            {
                // With infinite lives a spend leaves the count unchanged.
                world.Actions.SubstractCurrency().Execute(Currency.Lives, 1, SubstractedAt.ClassicModeLose);
                Assert.That(world.Inventory.Get(Currency.Lives), Is.EqualTo(lives));
            }
        }

        [Test]
        public void PayingToRefillAddsTheLivesLimitForTheSettingsGoldCostAndTellsTheServer()
        {
            var world = new CoreWorld("lives_enabled");
            // Zero lives against a limit of 5, so a paid refill adds 5.
            world.Server.Reply("GET", "/inventory", InventoryJson(0, 100));
            world.Server.Reply("POST", "/inventory/refill-lives", "{}");
            world.Actions.AddCurrency().Execute(Currency.Gold, 100, AddCurrency.Concept.Shop);

            CoreWorld.Run(world.Actions.PayToRefillLives().Execute());

            Assert.That(world.Inventory.Get(Currency.Lives), Is.EqualTo(5));
            // 100 - 40 means the refill cost 60 gold, the same amount the request reports.
            Assert.That(world.Inventory.Get(Currency.Gold), Is.EqualTo(40));
            Assert.That(world.Server.Requests, Does.Contain("POST /inventory/refill-lives {\"item\":\"gold\",\"amount\":60}"));
        }

        [Test]
        public void PayingToRefillWithTooLittleGoldAddsNoLivesAndDoesNotTellTheServer()
        {
            var world = new CoreWorld("lives_enabled");
            world.Server.Reply("GET", "/inventory", InventoryJson(0, 100));
            // One gold short of the 60 the refill costs.
            world.Actions.AddCurrency().Execute(Currency.Gold, 59, AddCurrency.Concept.Shop);

            // The shortfall surfaces as an exception out of CoreWorld.Run.
            Assert.Throws<NotEnoughCurrencyException>(() => CoreWorld.Run(world.Actions.PayToRefillLives().Execute()));

            Assert.That(world.Inventory.Get(Currency.Lives), Is.EqualTo(0));
            Assert.That(world.Inventory.Get(Currency.Gold), Is.EqualTo(59));
            // No refill POST was recorded, so the server was never told.
            Assert.That(world.Server.Requests, Has.None.StartsWith("POST /inventory/refill-lives"));
        }
    }
}
