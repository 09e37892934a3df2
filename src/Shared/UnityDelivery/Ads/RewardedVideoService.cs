/*
 * Requests, checks and shows rewarded videos through a shared AdsService, turning the ad's close
 * event into a reward or a cancel callback depending on whether a reward event arrived first.
 */
using Garvotor.Ads.Framework;
using System;
using Garvotor.Ads.Formats;
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery.Ads
{
    public class RewardedVideoService
    {
        private readonly AdsService adsService;

        public RewardedVideoService()
        {
        }

        public RewardedVideoService(AdsService adsService)
        {
            this.adsService = adsService;
        }

        public virtual void Request(string placementId)
        {
            Debug.Log("[Ads] Requesting rewarded video...");
            adsService.Request(placementId);
        }

        public virtual bool IsAvailable(string placementId)
        {
            return adsService.Has(placementId);
        }

        public virtual void Show(string placementId, Action onRewarded)
        {
            Show(placementId,onRewarded, () => { });
        }
        
        public virtual void Show(string placementId, Action onRewarded, Action onCancel)
        {
            Debug.Log("[Ads] Attempting to show rewarded video, available: " + IsAvailable(placementId));
            // When no ad is loaded for the placement, neither callback is invoked.
            if (!IsAvailable(placementId)) return;

            // Set by OnReward and read by OnClose, so the caller is told once, on dismissal; a
            // reward followed by close gives onRewarded, close alone gives onCancel.
            var videoWatched = false;

            adsService.Show(placementId, new AdEvents
            {
                OnClose = () =>
                {
                    if (videoWatched)
                    {
                        onRewarded();
                    }
                    else
                    {
                        onCancel();
                    }
                },
                OnReward = (rewarded) =>
                {
                    videoWatched = true;
                },
                OnLeavingApplication = () => { },
            });
        }

    }
}
