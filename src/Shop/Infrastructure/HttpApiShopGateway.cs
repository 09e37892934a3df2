/*
 * Implements ShopGateway over HTTP under the user's base URL. It fetches the product catalog,
 * confirms a purchase receipt, verifies a subscription receipt and cancels a subscription. Each
 * response body is deserialized and mapped to a domain value, and each chain ends with
 * RethrowInvalidSession. Purchase confirmation also turns an HTTP 500 into an UnExpectedError
 * result rather than an error.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shop.Domain;
using Garvotor.Fenix.Shop.Infrastructure.Request;
using Garvotor.Fenix.Shop.Services;
using Garvotor.HTTP;
using UniRx;
using Result = Garvotor.Fenix.Shop.Domain.Result;
using ProductsResponse = Garvotor.Fenix.Shop.Infrastructure.Response.ProductsResponse;
using PurchaseProductResponse = Garvotor.Fenix.Shop.Infrastructure.Response.PurchaseProductResponse;
using SubscriptionVerificationResponse = Garvotor.Fenix.Shop.Infrastructure.Response.SubscriptionVerificationResponse;
using Request = Garvotor.Fenix.Shop.Infrastructure.Request;

namespace Garvotor.Fenix.Shop.Infrastructure
{
    public class HttpApiShopGateway : ShopGateway
    {
        private readonly UrlResolver resolver;
        private readonly HttpGateway httpGateway;
        /// <summary>
        /// The only status code turned into a result instead of an error.
        /// </summary>
        private const int ServerErrorCode = 500;

        public HttpApiShopGateway(UrlResolver resolver, HttpGateway httpGateway)
        {
            this.resolver = resolver;
            this.httpGateway = httpGateway;
        }

        public IObservable<List<ProductDetails>> RetrieveProducts()
        {
            // GET {base}/v2/products, mapped to a list of ProductDetails.
            var url = resolver.UserBaseUrl() + "/v2/products";
            return httpGateway.Get(url)
                .Select(response => ProductsResponse.Deserialize(response.Body))
                .Select(productsResponse => productsResponse.ToProductDetails()).RethrowInvalidSession();
        }

        public IObservable<PurchasedProduct> ConfirmPurchase(string productId, string receipt)
        {
            var url = resolver.UserBaseUrl() + "/purchases";
            var request = new Request.PurchaseProductRequest(productId, receipt);
            // POST of product id and receipt; a status 500 is caught before the session check and
            // emits a PurchasedProduct with UnExpectedError.
            return httpGateway.Post(url, request)
                .Select(response => Response.PurchaseProductResponse.Deserialize(response.Body))
                .Select(response => new PurchasedProduct(MapToResult(response)))
                .CatchHttpError(ServerErrorCode, _ => Observable.Return(new PurchasedProduct(Result.UnExpectedError))).RethrowInvalidSession();
        }

        public IObservable<bool> ValidateSubscription(string subscriptionId, string receipt)
        {
            // The same URL is used with POST to verify and with DELETE to cancel.
            var url = resolver.UserBaseUrl() + "/subscriptions/" + subscriptionId;
            var request = new SubscriptionVerificationRequest(receipt);
            // Emits only the IsValid flag from the verification response.
            return httpGateway.Post(url, request)
                .Select(response => SubscriptionVerificationResponse.Deserialize(response.Body))
                .Select(response => response.IsValid).RethrowInvalidSession();
        }

        public IObservable<Unit> CancelSubscription(string subscriptionId)
        {
            var url = resolver.UserBaseUrl() + "/subscriptions/" + subscriptionId;
            // The response body is ignored and a single Unit is emitted.
            return httpGateway.Delete(url).RethrowInvalidSession().AsUnitObservable();
        }

        private Result MapToResult(PurchaseProductResponse purchaseProductRequest)
        {
            // Maps the server's result strings, e.g. "receipt_used_by_other" to
            // ReceiptUsedByOther; any other value, null included, becomes UnExpectedError.
            switch (purchaseProductRequest.result)
            {
                case "confirmed":
                    return Result.Confirmed;
                case "already_applied":
                    return Result.AlreadyApplied;
                case "invalid_receipt":
                    return Result.InvalidReceipt;
                case "receipt_used_by_other":
                    return Result.ReceiptUsedByOther;
                default:
                    return Result.UnExpectedError;
            }
        }
    }
}
