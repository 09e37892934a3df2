/*
 * Immutable pair holding a computed another-chance price and the use count it was derived from.
 */
namespace Garvotor.Fenix.AnotherChance.Core.Domain
{
    public class AnotherChancePrice
    {
        public readonly int Price;
        public readonly int TimesUsed;

        public AnotherChancePrice(int price, int timesUsed)
        {
            Price = price;
            TimesUsed = timesUsed;
        }
    }
}
