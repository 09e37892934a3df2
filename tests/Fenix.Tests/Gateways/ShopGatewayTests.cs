using System.Linq;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core.Factories;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.Purchasing;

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

        [Test]
        public void APurchaseTheServerFindsUnpaidIsRefused()
        {
            Client.SignUp();
            Client.Wait(Client.Actions.SynchronizeInventory().Execute());
            var gold = Client.Actions.GetCurrency().Execute(Currency.Gold);
            var shop = InfrastructureFactory.ShopService();
            var product = Client.Wait(shop.GetConfiguredProductsAfterInitialization()).First(p => p.IsConsumable);
            string error = null;
            var processed = false;
            shop.SetPurchaseErrorCallback((_, reason) => error = reason);
            shop.SetPurchaseProcessedCallback(_ => processed = true);

            UnityPurchasing.PayNextPurchase();
            shop.InitiatePurchase(product.Id);
            FrameLoop.RunUntil(() => error != null || processed);

            Assert.AreEqual("InvalidReceipt", error);
            Client.Wait(Client.Actions.SynchronizeInventory().Execute());
            Assert.AreEqual(gold, Client.Actions.GetCurrency().Execute(Currency.Gold));
        }
    }
}
