/*
 * Checks the shop gateway: the server offers both consumable and subscription products, and a
 * purchase confirmation with an unsigned receipt is refused without changing gold.
 */
using System.Linq;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shop.Domain;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Gateways
{
    public class ShopGatewayTests
    {
        [Test]
        public void TheShopOffersTheServerProducts()
        {
            Client.SignUp();

            var products = Client.Wait(InfrastructureFactory.ShopService().GetConfiguredProductsAfterInitialization());

            Assert.IsNotEmpty(products.Where(product => product.IsConsumable));
            Assert.IsNotEmpty(products.Where(product => product.IsSubscription));
        }

        /// <summary>
        /// Two cases: an empty receipt, and a well-formed JSON receipt whose payload carries no
        /// valid signature.
        /// </summary>
        [TestCase("")]
        [TestCase("{\"Store\":\"stand-in\",\"TransactionID\":\"t1\",\"Payload\":\"forged\"}")]
        public void AReceiptTheBillingStandInDidNotSignIsRefused(string receipt)
        {
            Client.SignUp();
            Client.Wait(Client.Actions.SynchronizeInventory().Execute());
            var gold = Client.Actions.GetCurrency().Execute(Currency.Gold);
            var product = Client.Wait(InfrastructureFactory.ShopService().GetConfiguredProductsAfterInitialization()).First(p => p.IsConsumable);

            // Sends the receipt straight to the gateway, bypassing the purchase flow, so only the
            // server's check decides the result.
            var purchase = Client.Wait(InfrastructureFactory.ShopGateway().ConfirmPurchase(product.Id, receipt));

            Assert.AreEqual(Result.InvalidReceipt, purchase.Result);
            Client.Wait(Client.Actions.SynchronizeInventory().Execute());
            // After synchronizing, gold must equal the balance from before the refused purchase.
            Assert.AreEqual(gold, Client.Actions.GetCurrency().Execute(Currency.Gold));
        }
    }
}
