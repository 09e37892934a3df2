/*
 * Drives one banner placement through the ads service and logs each step. Construction requests
 * the banner at once, Show displays it and reports a failed attempt to metrics, and Hide removes
 * it.
 */
using Garvotor.Ads.Formats;
using Garvotor.Ads.Framework;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using UnityEngine;

namespace Garvotor.Fenix.Shared.Infrastructure.Service
{
    public class PlatformBannerService : BannerService
    {
        private readonly AdsService adsService;
        private readonly string placement;
        private readonly Metrics metrics;

        /// <summary>
        /// Leaves all fields null; only the three-argument constructor sets up a working instance.
        /// </summary>
        public PlatformBannerService() { }
        
        public PlatformBannerService(AdsService adsService, Metrics metrics, string placement)
        {
            this.adsService = adsService;
            this.metrics = metrics;
            this.placement = placement;
            
            // Requesting here starts loading before the first Show.
            Request();
        }

        public virtual void Request()
        {
            Debug.Log($"[Ads] Requesting banner... {placement}");
            
            adsService.Request(placement);
        }

        public virtual void Show()
        {
            Debug.Log($"[Ads] Attempting to show banner: {placement}");
            
            var showSuccess = adsService.Show(placement, new AdEvents
            {
                OnClose = () =>
                {
                    Debug.Log($"[Ads] Banner shown: {placement}");
                },
                OnLeavingApplication = () => { },
                OnReward = (RewardedVideoReward _) => { }
            });

            // Only a failed show is recorded, with false. A successful one is logged on close but
            // not sent to metrics here.
            if (!showSuccess)
            {
                Debug.LogWarning($"[Ads] Banner not shown: {placement}");
                metrics.BannerShown(placement, false);
            }
        }

        public void Hide()
        {
            try
            {
                Debug.Log($"[Ads] Attempting to hide banner: {placement}");
                adsService.HideBanner(placement);
            }
            catch
            {
                // Any exception from HideBanner is logged as a warning and swallowed, so Hide
                // never throws to its caller.
                Debug.LogWarning($"[Ads] Could not hide banner: {placement}");
            }
        }
    }
}
