/*
 * Visual skins for shop entries: standard, special and VIP.
 */
namespace Garvotor.Fenix.Shop.Domain
{
    public enum ProductSkin
    {
        StandardBundle,
        SpecialBundle,
        StandardProduct,
        VipPassSubscription,
        VipBundle,
        VipProduct
    }
}
