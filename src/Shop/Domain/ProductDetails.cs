/*
 * Base description of a shop product shared by consumables and subscriptions: id, store
 * identifier, reference price, granted items, optional offer, purchasability and a skin. The
 * Is...Bundle and Is...Product flags are read from the skin. LocalizedPrice is null until
 * SetLocalizedPrize sets it.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core;
using Functional.Maybe;

namespace Garvotor.Fenix.Shop.Domain
{
    public abstract class ProductDetails
    {
        public ProductDetails(string id, string storeIdentifier, double referencePrice, ProductSkin theSkin,
            List<ProductItem> items, Maybe<Offer> theOffer, bool purchasable)
        {
            Id = id;
            StoreIdentifier = storeIdentifier;
            ReferencePrice = referencePrice;
            Skin = theSkin;
            Items = items;
            Offer = theOffer;
            Purchasable = purchasable;
        }

        public string Id { get; protected set; }
        public string StoreIdentifier { get; protected set; }
        public double ReferencePrice { get; protected set; }
        public List<ProductItem> Items { get; protected set; }
        /// <summary>
        /// Private setter, so subclasses change it only through the virtual SetLocalizedPrize.
        /// </summary>
        public string LocalizedPrice { get; private set; }
        public Maybe<Offer> Offer { get; protected set; }
        public bool Purchasable { get; protected set; }
        public ProductSkin Skin { get; protected set; }

        public bool IsSpecialBundle => Skin == ProductSkin.SpecialBundle;
        public bool IsStandardBundle => Skin == ProductSkin.StandardBundle;
        public bool IsVipBundle => Skin == ProductSkin.VipBundle;
        public bool IsStandardProduct => Skin == ProductSkin.StandardProduct;
        public bool IsVipProduct => Skin == ProductSkin.VipProduct;
        public bool IsVipPassSubscription => Skin == ProductSkin.VipPassSubscription;

        /// <summary>
        /// A product is featured exactly when it carries an offer.
        /// </summary>
        public bool IsFeatured => Offer.HasValue;
        /// <summary>
        /// Exact type comparison: a class derived from ConsumableDetails or SubscriptionDetails
        /// reports false here.
        /// </summary>
        public bool IsConsumable => GetType() == typeof(ConsumableDetails);
        public bool IsSubscription => GetType() == typeof(SubscriptionDetails);

        public virtual void SetLocalizedPrize(string price)
        {
            LocalizedPrice = price;
        }
    }
}
