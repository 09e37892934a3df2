/*
 * Pairs a currency with the amount of it a product grants; both are fixed at construction.
 */
using Garvotor.Fenix.Inventory.Core.Domain;

namespace Garvotor.Fenix.Shop.Domain
{
    public class ProductItem
    {
        public readonly Currency Product;
        public readonly int Amount;

        public ProductItem(Currency product, int amount)
        {
            Product = product;
            Amount = amount;
        }
    }
}
