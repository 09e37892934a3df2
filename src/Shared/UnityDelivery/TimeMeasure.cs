/*
 * Time units from seconds to days, declared in ascending order.
 */
namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public enum TimeMeasure
    {
        Seconds, Minutes, Hours, Days
    }
}
