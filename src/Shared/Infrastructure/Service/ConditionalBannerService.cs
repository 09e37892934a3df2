/*
 * Wraps another banner service and forwards Request and Show only while the predicate returns
 * true, checking it on every call.
 */
using System;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;

namespace Garvotor.Fenix.Shared.Infrastructure.Service
{
    public class ConditionalBannerService : BannerService
    {
        private readonly BannerService innerService;
        private readonly Func<bool> predicate;

        public ConditionalBannerService(BannerService innerService, Func<bool> predicate)
        {
            this.innerService = innerService;
            this.predicate = predicate;
        }
        
        public void Request()
        {
            if (predicate.Invoke())
            {
                innerService.Request();
            }
        }

        public void Show()
        {
            if (predicate.Invoke())
            {
                innerService.Show();
            }
        }

        /// <summary>
        /// Hide ignores the predicate, so a banner shown before the condition turned false can
        /// still be removed.
        /// </summary>
        public void Hide()
        {
            innerService.Hide();
        }
    }
}
