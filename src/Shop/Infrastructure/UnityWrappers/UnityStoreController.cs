/*
 * Wraps Unity IAP's store controller, which arrives once initialization succeeds, so purchases,
 * confirmations, prices and the product list go through shop types.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

namespace Garvotor.Fenix.Shop.Infrastructure.UnityWrappers
{
    public class UnityStoreController
    {
        private readonly IStoreController controller;

        public UnityStoreController(IStoreController controller)
        {
            this.controller = controller;
        }

        public void InitiatePurchase(string productId)
        {
            controller.InitiatePurchase(productId);
        }

        public void ConfirmPendingPurchase(UnityProduct product)
        {
            // Passes the raw Product held by the wrapper, since the store controller takes its own
            // type.
            controller.ConfirmPendingPurchase(product.Product);
        }

        /// <summary>
        /// Null for a product the store was not configured with.
        /// </summary>
        public string GetLocalizedPriceFromProductId(string productId)
        {
            return controller.products.WithID(productId)?.metadata.localizedPriceString;
        }

        public IEnumerable<UnityProduct> GetProducts()
        {
            // Lazy: each enumeration wraps the store's products anew.
            return controller.products.all.Select(product => new UnityProduct(product));
        }
    }
}
