/*
 * Starts Unity IAP with the products registered in the builder; the listener's events report
 * success or failure later.
 */
using UnityEngine.Purchasing;

namespace Garvotor.Fenix.Shop.Infrastructure.UnityWrappers
{
    public class UnityPurchasingInitializer
    {
        public void Initialize(UnityStoreListener storeListener, UnityProductsBuilder productsBuilder)
        {
            UnityPurchasing.Initialize(storeListener, productsBuilder.Builder);
        }
    }
}
