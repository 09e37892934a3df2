/*
 * Binds a store product to the shop's ProductDetails for one purchase; Receipt is read from the
 * store product on each access rather than stored.
 */
using Garvotor.Fenix.Shop.Infrastructure.UnityWrappers;

namespace Garvotor.Fenix.Shop.Domain
{
    public class Purchase
    {
        public readonly UnityProduct Product;
        public readonly ProductDetails ProductDetails;

        public Purchase(UnityProduct product, ProductDetails productDetails)
        {
            Product = product;
            ProductDetails = productDetails;
        }

        public string Receipt => Product.GetReceipt();

    }
}
