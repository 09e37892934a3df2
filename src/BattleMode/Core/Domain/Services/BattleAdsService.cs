/*
 * Decides whether to show an interstitial ad during a duel. No ad shows in the last 30 seconds.
 * Otherwise an ad shows only when the player's current chance is listed in the
 * "duel_battle_ads_on_chances" config. Every path yields an observable of Unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Core.Domain.Services
{
    public class BattleAdsService
    {
        private readonly InterstitialService interstitialService;
        private readonly FeatureConfigService featureConfigService;
        private readonly Metrics metrics;
        private const int secondsLeftNotAllowedToShowAds = 30;

        protected BattleAdsService()
        {
        }

        public BattleAdsService(InterstitialService interstitialService, FeatureConfigService featureConfigService,
            Metrics metrics)
        {
            this.interstitialService = interstitialService;
            this.featureConfigService = featureConfigService;
            this.metrics = metrics;
        }

        public virtual void Request()
        {
            interstitialService.Request();
        }
        
        public virtual IObservable<Unit> Show(int remainingChances, int totalChancesByPlayer, int battleSecondsLeft) {
            if (SecondsLeftAreAllowedToShowAds(battleSecondsLeft)) {
                var config = featureConfigService.GetConfig("duel_battle_ads_on_chances");
                var chancesForShowAds = GetChancesForShowAdsFromConfig(config);
                // Counts the chances used so far. With 3 chances per player and 1 remaining this
                // is 2, so an ad shows only if the config lists 2, for example "1,2".
                var currentChance = totalChancesByPlayer - remainingChances;

                if (!chancesForShowAds.Contains(currentChance)) {
                    return Observable.ReturnUnit();
                }

                // An error from the ad is replaced with a single Unit, so the caller's sequence
                // still continues.
                return interstitialService.Show().Catch((Exception exception) => Observable.ReturnUnit());
            }

            return Observable.ReturnUnit();
        }

        private static bool SecondsLeftAreAllowedToShowAds(int battleSecondsLeft) {
            // Exactly 30 seconds left already blocks the ad; 31 allows it.
            return battleSecondsLeft > secondsLeftNotAllowedToShowAds;
        }

        /// <summary>
        /// int.Parse accepts spaces around a number, so "1, 2" parses. An empty entry such as
        /// "1,,2", a non-number or a null config instead logs a parse-error metric and yields an
        /// empty list, so no ad shows.
        /// </summary>
        private IEnumerable<int> GetChancesForShowAdsFromConfig(string config) {
            try {
                return Array.ConvertAll(config.Split(','), int.Parse).ToList();
            }
            catch (Exception) {
                metrics.BattleAdsConfigParseError();
                return new List<int>();
            }
        }
    }
}
