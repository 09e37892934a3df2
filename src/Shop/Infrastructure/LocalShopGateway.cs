using System.Collections.Generic;
using Garvotor.Fenix.Shop.Domain;
using Garvotor.Fenix.Shop.Services;
using UniRx;

namespace Garvotor.Fenix.Shop.Infrastructure
{
    /// <summary>
    /// Shop gateway used when the shop is off: no server, an empty catalogue, and no receipt it can
    /// verify, so a purchase is never confirmed (never accredited) and no subscription is valid.
    /// </summary>
    public class LocalShopGateway : ShopGateway
    {
        public IObservable<List<ProductDetails>> RetrieveProducts()
        {
            return Observable.Return(new List<ProductDetails>());
        }

        public IObservable<PurchasedProduct> ConfirmPurchase(string productId, string receipt)
        {
            return Observable.Return(new PurchasedProduct(Result.InvalidReceipt));
        }

        public IObservable<bool> ValidateSubscription(string subscriptionId, string receipt)
        {
            return Observable.Return(false);
        }

        public IObservable<Unit> CancelSubscription(string subscriptionId)
        {
            return Observable.ReturnUnit();
        }
    }
}
