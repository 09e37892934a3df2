using Garvotor.Fenix.Shop.Domain;
using UnityEngine.Purchasing;

namespace Garvotor.Fenix.Shop.Infrastructure.UnityWrappers
{
    /// <summary>
    /// Store products are registered under the shop's product id, the id purchases and prices are
    /// asked by.
    /// </summary>
    public class UnityProductsBuilder
    {
        public ConfigurationBuilder Builder { get; } = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        public void AddConsumable(ProductDetails product)
        {
            Builder.AddProduct(product.Id, ProductType.Consumable);
        }

        public void AddSubscription(ProductDetails product)
        {
            Builder.AddProduct(product.Id, ProductType.Subscription);
        }
    }
}
