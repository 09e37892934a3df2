/*
 * Wraps another interstitial service and forwards Request and Show only while the predicate,
 * checked on each call, holds.
 */
using System;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using UniRx;

namespace Garvotor.Fenix.Shared.Infrastructure.Service
{
    public class ConditionalInterstitialService : InterstitialService
    {
        private readonly InterstitialService innerService;
        private readonly Func<bool> predicate;

        public ConditionalInterstitialService(InterstitialService innerService, Func<bool> predicate)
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

        public IObservable<Unit> Show()
        {
            // When blocked, Show returns an observable that emits one Unit and completes. Callers
            // waiting on Show carry on as if the ad had closed.
            return predicate.Invoke() ? innerService.Show() : Observable.ReturnUnit();
        }
    }
}
