using Garvotor.Fenix.Shop.Services;

namespace Garvotor.Fenix.Shop.Infrastructure
{
    /// <summary>
    /// Whether the player holds the VIP pass, asked of the shop service on every call.
    /// </summary>
    public class VipPassSubscriptionChecker
    {
        private readonly ShopService shopService;

        public VipPassSubscriptionChecker(ShopService shopService)
        {
            this.shopService = shopService;
        }

        public bool Check()
        {
            return shopService.IsVip();
        }
    }
}
