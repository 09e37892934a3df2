/*
 * Subscription state queries: whether the user is subscribed, the products needing validation or
 * cancellation as Maybe values, and whether a product id is cancelled or expired.
 */
using Functional.Maybe;
using Garvotor.Fenix.Shop.Infrastructure.UnityWrappers;

namespace Garvotor.Fenix.Shop.Infrastructure
{
    public interface SubscriptionGroup
    {
        bool IsSubscribed();
        Maybe<UnityProduct> GetProductThatNeedsValidation();
        Maybe<UnityProduct> GetProductForCancellation();
        bool IsCancelledOrExpired(string productId);
    }
}
