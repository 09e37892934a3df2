/*
 * Holds a shop offer's type, optional benefit and optional reference product id, fixed at
 * construction. Price starts empty and is filled later through SetPrice.
 */
using Functional.Maybe;

namespace Garvotor.Fenix.Shop.Domain
{
    public class Offer
    {
        public readonly OfferType Type;
        public readonly Maybe<int> Benefit;
        public readonly Maybe<string> ReferenceProductId;
        public Maybe<string> Price { get; private set; }

        /// <summary>
        /// Offer with no reference product.
        /// </summary>
        public Offer(OfferType type, Maybe<int> benefit) : this(type, benefit, Maybe<string>.Nothing)
        {
        }

        public Offer(OfferType type, Maybe<int> benefit, Maybe<string> referenceProductId)
        {
            Type = type;
            Benefit = benefit;
            ReferenceProductId = referenceProductId;
            Price = Maybe<string>.Nothing;
        }

        public void SetPrice(string price)
        {
            Price = price.ToMaybe();
        }
    }
}
