/*
 * Wraps a Unity IAP Product so the shop reads its id, receipt and type through plain methods;
 * Product exposes the raw object for store calls such as confirming a pending purchase.
 */
using UnityEngine.Purchasing;

namespace Garvotor.Fenix.Shop.Infrastructure.UnityWrappers
{
    /// <summary>
    /// A store product, named by the shop's product id.
    /// </summary>
    public class UnityProduct
    {
        private readonly Product product;

        public UnityProduct(Product product)
        {
            this.product = product;
        }

        public Product Product => product;

        public string GetId()
        {
            return product.definition.id;
        }

        public string GetReceipt()
        {
            return product.receipt;
        }

        public bool HasReceipt()
        {
            return product.hasReceipt;
        }

        public bool IsSubscription()
        {
            return product.definition.type == ProductType.Subscription;
        }
    }
}
