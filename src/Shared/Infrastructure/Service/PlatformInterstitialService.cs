/*
 * Shows an interstitial for one placement and exposes its lifetime as an observable. Show defers
 * all work until subscription, so each subscription makes a new show attempt. The result emits one
 * Unit and completes when the ad closes. If the ad cannot be shown or the attempt throws, it does
 * so at once, so callers can always wait on it. The ads service is addressed by placement, while
 * logs and metrics use metricsPlacement.
 */
using System;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Framework;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Shared.Infrastructure.Service
{
    public class PlatformInterstitialService : InterstitialService
    {
        private readonly AdsService adsService;
        private readonly Metrics metrics;
        private readonly string placement;
        private readonly Metrics.Placement metricsPlacement;

        public PlatformInterstitialService(AdsService adsService, Metrics metrics, string placement, Metrics.Placement metricsPlacement)
        {
            this.adsService = adsService;
            this.metrics = metrics;
            this.placement = placement;
            this.metricsPlacement = metricsPlacement;
        }
        
        public virtual void Request()
        {
            Debug.Log("[Ads] Requesting interstitial...");
            adsService.Request(placement);
        }

        public virtual IObservable<Unit> Show()
        {
            return Observable.Defer(() =>
            {
                try
                {
                    Debug.Log($"[Ads] Attempting to show interstitial: {metricsPlacement}");

                    var observable = new Subject<Unit>();
                    // The close callback later completes this subject, which is returned below
                    // when the show succeeds.
                    var showSuccess = TryShowAds(observable);

                    if (!showSuccess)
                    {
                        SendMetric(false);
                        // On failure a false metric is sent, and the caller gets an immediate Unit
                        // in place of the subject.
                        return Observable.ReturnUnit();
                    }
                    
                    Debug.LogWarning($"[Ads] Interstitial shown: {metricsPlacement}");
                    return observable;
                }
                catch (Exception)
                {
                    // An exception yields the same immediate Unit, without a metric.
                    return Observable.ReturnUnit();
                }
            });
        }

        private bool TryShowAds(Subject<Unit> observable)
        {
            return adsService.Show(placement, new AdEvents
            {
                OnClose = () =>
                {
                    Debug.Log($"[Ads] Interstitial shown and On Close executed: {metricsPlacement}");
                    // Success is recorded only when the ad closes, and that same event releases
                    // the caller waiting on Show.
                    metrics.InterstitialShown(metricsPlacement, true);
                    observable.OnNext(Unit.Default);
                    observable.OnCompleted();
                },
                OnLeavingApplication = () => { },
                OnReward = (RewardedVideoReward _) => { }
            });
        }

        private void SendMetric(bool success)
        {
            Debug.LogWarning($"[Ads] Interstitial not shown: {metricsPlacement}");
            metrics.InterstitialShown(metricsPlacement, success);
        }
    }
}
