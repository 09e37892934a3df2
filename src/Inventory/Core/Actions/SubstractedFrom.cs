/*
 * Source of a subtraction: the item stock or gold.
 */
namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public enum SubstractedFrom
    {
        Stock,
        Gold
    }
}
