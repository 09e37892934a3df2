/*
 * Store service contract. InitiatePurchase returns void, so purchase outcomes arrive only through
 * the two callbacks set by the setter methods. Initialize and RefreshConfiguredProducts complete
 * as observables.
 */
using System;
using Garvotor.Fenix.Shop.Domain;
using Garvotor.Fenix.Shop.Infrastructure;
using Garvotor.Fenix.Shop.Infrastructure.UnityWrappers;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Shop.Services
{
    public interface ShopService
    {
        void SetPurchaseProcessedCallback(Action<Purchase> callback);
        void SetPurchaseErrorCallback(Action<Maybe<ProductDetails>, string> callback);
        void InitiatePurchase(string productId);
        IObservable<Unit> Initialize();
        bool IsVip();
        /// <summary>
        /// Returns the list synchronously, whereas the AfterInitialization variant below emits it
        /// through an observable.
        /// </summary>
        System.Collections.Generic.List<ProductDetails> GetConfiguredProducts();
        IObservable<System.Collections.Generic.List<ProductDetails>> GetConfiguredProductsAfterInitialization();
        IObservable<Unit> RefreshConfiguredProducts();
    }
}
