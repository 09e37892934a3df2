/*
 * Defines the two concrete product kinds: consumables with an optional display name, and
 * subscriptions with a duration and a free-trial flag. Also holds the duration value they use.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core;
using Functional.Maybe;

namespace Garvotor.Fenix.Shop.Domain
{

    public class ConsumableDetails : ProductDetails
    {
        public ConsumableDetails(string id, string storeIdentifier, double referencePrice, ProductSkin theSkin,
            List<ProductItem> items, Maybe<Offer> theOffer, bool purchasable, string name = null)
            : base(id, storeIdentifier, referencePrice, theSkin, items, theOffer, purchasable)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class SubscriptionDetails : ProductDetails
    {
        public SubscriptionDetails(string id, string storeIdentifier, double referencePrice, ProductSkin theSkin, 
            List<ProductItem> items, Maybe<Offer> theOffer, SubscriptionDuration duration, bool freeTrialAvailable, bool purchasable)
            : base(id, storeIdentifier, referencePrice, theSkin, items, theOffer, purchasable)
        {
            Duration = duration;
            FreeTrialAvailable = freeTrialAvailable;
        }

        public SubscriptionDuration Duration { get; private set; }
        public bool FreeTrialAvailable { get; private set; }

        /// <summary>
        /// The flag can only be turned off: true stays true for wasSubscribed false, and once false
        /// it stays false on every later call.
        /// </summary>
        public virtual void RecheckIfHasFreeTrialAvailable(bool wasSubscribed)
        {
            FreeTrialAvailable = FreeTrialAvailable && !wasSubscribed;
        }

    }

    /// <summary>
    /// A length of Amount counted in Unit; both fields are public and mutable.
    /// </summary>
    public class SubscriptionDuration
    {

        public SubscriptionTimeUnit Unit;
        public int Amount;

        public SubscriptionDuration(int amount, SubscriptionTimeUnit unit)
        {
            Amount = amount;
            Unit = unit;
        }

    }
}
