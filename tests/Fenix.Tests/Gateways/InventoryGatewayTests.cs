/*
 * Checks inventory changes against the server: a wrong guess costs a life, and paying to refill
 * lives or trading in the minishop changes gold and stock. Each test compares the local balance
 * right after the action, then synchronizes and checks that the server gives back the same
 * balance.
 */
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Minishop.Core.Domain;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Test.Contract.ClassicMode.Infrastructure;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Gateways
{
    public class InventoryGatewayTests
    {
        /// <summary>
        /// Synchronous read of the balance the client holds; Synchronize refreshes it from the
        /// server.
        /// </summary>
        private static int Balance(Currency currency) => Client.Actions.GetCurrency().Execute(currency);

        private static void Synchronize() => Client.Wait(Client.Actions.SynchronizeInventory().Execute());

        [Test]
        public void ALifeLostInAGameIsSynchronizedAndRefills()
        {
            Client.SignUp();
            Synchronize();
            var lives = Balance(Currency.Lives);
            var mother = new RequestMother(InfrastructureFactory.ClassicModeGateway());
            // A wrong guess in a new game costs one life.
            Client.Wait(mother.GuessWrong(Client.Wait(mother.Game())));

            Client.Wait(Client.Actions.SynchronizeLives().Execute());

            Assert.AreEqual(lives - 1, Balance(Currency.Lives));
            // Losing a life starts the refill timer, so the seconds until the next refill must be
            // positive.
            Assert.Greater(Client.LivesRefill.SecondsUntilNextRefill().Value, 0);
        }

        [Test]
        public void PayingToRefillLivesIsKeptByTheServer()
        {
            Client.SignUp();
            Synchronize();
            var gold = Balance(Currency.Gold);
            var lives = Balance(Currency.Lives);
            var cost = InfrastructureFactory.AppSettingsService().Get().PayToRefillLives.Cost;

            Client.Wait(Client.Actions.PayToRefillLives().Execute());
            var paid = (Balance(Currency.Gold), Balance(Currency.Lives));
            Synchronize();

            // Refilling adds the lives limit to the current count, so 3 lives with a limit of 5
            // expect 8, and gold drops by the configured cost.
            Assert.AreEqual((gold - cost, lives + InfrastructureFactory.InventoryService().GetLivesLimit()), paid);
            Assert.AreEqual(paid, (Balance(Currency.Gold), Balance(Currency.Lives)));
        }

        [Test]
        public void AMinishopTradeChangesTheInventory()
        {
            Client.SignUp();
            Synchronize();
            var gold = Balance(Currency.Gold);
            var config = InfrastructureFactory.AppSettingsService().Get().MinishopConfig.Items[Currency.Bombs];

            Client.Wait(Client.Actions.ExchangeGoldForPowerUps().Execute(new MinishopItem(Currency.Bombs, config.Amount, config.Cost, 0)));
            var traded = (Balance(Currency.Gold), Balance(Currency.Bombs));
            Synchronize();

            // Expects exactly config.Amount bombs after the trade, so the test takes a new account
            // to start with no bombs.
            Assert.AreEqual((gold - config.Cost, config.Amount), traded);
            Assert.AreEqual(traded, (Balance(Currency.Gold), Balance(Currency.Bombs)));
        }
    }
}
