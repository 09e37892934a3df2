/*
 * A ShopService that uses no store. Its callbacks are ignored, initialization and refresh each
 * emit a single Unit, and products after initialization are always an empty list. IsVip always
 * returns true. Only InitiatePurchase touches the gateway, and it stores what the gateway returns
 * for GetConfiguredProducts.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Shop.Domain;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Shop.Services
{
    public class DummyShopService : ShopService
    {
        private readonly ShopGateway shopGateway;

        /// <summary>
        /// Null until InitiatePurchase has run and the gateway has emitted.
        /// </summary>
        private List<ProductDetails> products;

        public DummyShopService(ShopGateway shopGateway)
        {
            this.shopGateway = shopGateway;
        }

        /// <summary>
        /// Because the callbacks are dropped, a presenter using this service never receives
        /// purchase success or error, and its loader is not stopped.
        /// </summary>
        public void SetPurchaseProcessedCallback(Action<Purchase> callback)
        {
        }

        public void SetPurchaseErrorCallback(Action<Maybe<ProductDetails>, string> callback)
        {
        }

        public void InitiatePurchase(string productId)
        {
            // Starts no purchase. It only reloads the product list from the gateway.
            shopGateway.RetrieveProducts().Subscribe(results => { products = results; });
        }

        public IObservable<Unit> Initialize()
        {
            return Observable.ReturnUnit();
        }

        public bool IsVip()
        {
            return true;
        }

        public List<ProductDetails> GetConfiguredProducts()
        {
            return products;
        }

        public IObservable<List<ProductDetails>> GetConfiguredProductsAfterInitialization()
        {
            // The presenter builds its list from this, so no product rows appear.
            return Observable.Return(new List<ProductDetails>());
        }

        public IObservable<Unit> RefreshConfiguredProducts()
        {
            return Observable.ReturnUnit();
        }
    }
}
