/*
 * Shop backend calls: fetch product details, confirm a purchase by product id and receipt,
 * validate a subscription receipt into a bool, and cancel a subscription.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shop.Domain;
using UniRx;

namespace Garvotor.Fenix.Shop.Services
{
    public interface ShopGateway
    {
        IObservable<List<ProductDetails>> RetrieveProducts();
        IObservable<PurchasedProduct> ConfirmPurchase(string productId, string receipt);
        IObservable<bool> ValidateSubscription(string subscriptionId, string receipt);
        IObservable<Unit> CancelSubscription(string any);
    }
}
