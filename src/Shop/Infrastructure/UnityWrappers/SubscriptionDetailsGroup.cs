/*
 * Answers subscription questions by scanning the list with LINQ on every call, so a change in a
 * wrapped product's receipt shows up without rebuilding the group.
 */
using System.Collections.Generic;
using System.Linq;
using Functional.Maybe;

namespace Garvotor.Fenix.Shop.Infrastructure.UnityWrappers
{
    /// <summary>
    /// The store's view of the VIP subscriptions: subscribed when any of them is active.
    /// </summary>
    public class SubscriptionDetailsGroup : SubscriptionGroup
    {
        private readonly List<UnitySubscriptionDetails> subscriptions;

        public SubscriptionDetailsGroup(List<UnitySubscriptionDetails> subscriptions)
        {
            this.subscriptions = subscriptions;
        }

        public bool IsSubscribed()
        {
            return subscriptions.Any(subscription => subscription.IsSubscribed);
        }

        public Maybe<UnityProduct> GetProductThatNeedsValidation()
        {
            // Gives the first active subscription in list order, or Nothing when none is active;
            // with UnitySubscriptionDetails that is the first product holding a receipt.
            return subscriptions.Where(subscription => subscription.IsSubscribed)
                .Select(subscription => subscription.Product).FirstMaybe();
        }

        public Maybe<UnityProduct> GetProductForCancellation()
        {
            // UnitySubscriptionDetails reports IsCancelledOrExpired as false for every product, so
            // this gives Nothing and IsCancelledOrExpired below gives false for any id.
            return subscriptions.Where(subscription => subscription.IsCancelledOrExpired)
                .Select(subscription => subscription.Product).FirstMaybe();
        }

        public bool IsCancelledOrExpired(string productId)
        {
            return subscriptions.Any(subscription =>
                subscription.Product.GetId() == productId && subscription.IsCancelledOrExpired);
        }
    }
}
