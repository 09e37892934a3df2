/*
 * Wraps Unity IAP's purchase event so handlers get the bought product as a UnityProduct; each
 * GetPurchasedProduct call builds a new wrapper.
 */
using UnityEngine.Purchasing;

namespace Garvotor.Fenix.Shop.Infrastructure.UnityWrappers
{
    public class UnityPurchaseEventArgs
    {
        private readonly PurchaseEventArgs eventArgs;

        public UnityPurchaseEventArgs(PurchaseEventArgs eventArgs)
        {
            this.eventArgs = eventArgs;
        }

        public UnityProduct GetPurchasedProduct()
        {
            return new UnityProduct(eventArgs.purchasedProduct);
        }
    }
}
