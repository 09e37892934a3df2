/*
 * Turns one catalogue entry from the server's JSON into a domain product. ToProductDetails maps
 * item keys to currencies through ConsumableMapper, builds an optional Offer, and picks
 * SubscriptionDetails or ConsumableDetails by type; enum strings are matched by dropping
 * underscores and ignoring case.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.PowerUps.Infraestructure.Request;
using Garvotor.Fenix.Shop.Domain;
using Functional.Maybe;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Shop.Infrastructure.Response
{
    /// <summary>
    /// One catalogue product. type is "consumable" or "subscription"; enum values (skin, offer_type,
    /// duration_unit) are written in snake case, e.g. "standard_bundle", "vip_extra_gold", "months";
    /// items maps item keys ("gold", "live", "bomb", ...) to amounts. A product without offer_type
    /// has no offer.
    /// </summary>
    public class ProductResponse
    {
        [JsonProperty("id")] public string id;

        [JsonProperty("type")] public string type;

        [JsonProperty("store_identifier")] public string storeIdentifier;

        [JsonProperty("reference_price")] public double referencePrice;

        [JsonProperty("skin")] public string skin;

        [JsonProperty("name")] public string name;

        /// <summary>
        /// May be missing from the JSON; ToProductDetails then treats the product as having no
        /// items.
        /// </summary>
        [JsonProperty("items")] public Dictionary<string, int> items;

        [JsonProperty("offer_type")] public string offerType;

        [JsonProperty("offer_benefit")] public int? offerBenefit;

        [JsonProperty("offer_reference_product_id")] public string offerReferenceProductId;

        [JsonProperty("purchasable")] public bool purchasable;

        [JsonProperty("duration_amount")] public int durationAmount;

        [JsonProperty("duration_unit")] public string durationUnit;

        [JsonProperty("free_trial_available")] public bool freeTrialAvailable;

        public ProductDetails ToProductDetails()
        {
            var mapper = new ConsumableMapper();
            var productItems = (items ?? new Dictionary<string, int>())
                .Select(item => new ProductItem(mapper.MapToCurrency(item.Key), item.Value))
                .ToList();
            // A null offerBenefit or offerReferenceProductId becomes Nothing inside the Offer;
            // only a missing offerType drops the offer.
            var offer = offerType == null
                ? Maybe<Offer>.Nothing
                : new Offer(ToEnum<OfferType>(offerType), offerBenefit.ToMaybe(), offerReferenceProductId.ToMaybe()).ToMaybe();

            // Any other type, including null or "Subscription" in another case, gives a
            // consumable; name goes only to consumables and the duration fields only to
            // subscriptions.
            if (type == "subscription")
                return new SubscriptionDetails(id, storeIdentifier, referencePrice, ToEnum<ProductSkin>(skin), productItems,
                    offer, new SubscriptionDuration(durationAmount, ToEnum<SubscriptionTimeUnit>(durationUnit)),
                    freeTrialAvailable, purchasable);
            return new ConsumableDetails(id, storeIdentifier, referencePrice, ToEnum<ProductSkin>(skin), productItems,
                offer, purchasable, name);
        }

        /// <summary>
        /// Example: "standard_bundle" becomes "standardbundle", which would match a member named
        /// StandardBundle since case is ignored. A null string throws at Replace, and a value
        /// matching no member makes Enum.Parse throw, so the whole conversion fails.
        /// </summary>
        private static T ToEnum<T>(string snakeCase)
        {
            return (T) Enum.Parse(typeof(T), snakeCase.Replace("_", ""), true);
        }
    }
}
