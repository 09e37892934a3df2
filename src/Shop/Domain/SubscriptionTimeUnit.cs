/*
 * Subscription period units: months, days or years, in that order.
 */
namespace Garvotor.Fenix.Shop.Domain
{
    public enum SubscriptionTimeUnit
    {
        Months,
        Days,
        Years
    }
}
