namespace Garvotor.Fenix.Shop.Infrastructure.UnityWrappers
{
    public class SubscriptionsDetailsFactory
    {
        public UnitySubscriptionDetails Create(UnityProduct product)
        {
            return new UnitySubscriptionDetails(product);
        }
    }

    /// <summary>
    /// A store subscription's state, read from its receipt on each ask, so a purchase made after
    /// the store started counts at once. The store gives no expiry date: a held receipt is an
    /// active subscription, a missing one was never bought, and none reads as cancelled or expired.
    /// </summary>
    public class UnitySubscriptionDetails
    {
        public UnitySubscriptionDetails(UnityProduct product)
        {
            Product = product;
        }

        public UnityProduct Product { get; private set; }
        public bool IsSubscribed => Product.HasReceipt();
        public bool IsCancelledOrExpired => false;
    }
}
