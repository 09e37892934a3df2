/*
 * Builds and caches the game's ad services, all sharing one lazily created AdsService. On first
 * need it loads the JSON ads config from Unity Resources, choosing the dev or prod file by client
 * environment, and creates the service with a single Google Mobile Ads provider. Every error the
 * service emits goes to the error reporter. Interstitial services are cached per game mode and
 * shown only while the VIP pass check fails; rewarded video and banner services are created fresh
 * on each call.
 */
using Functional;
using Garvotor.Ads.Providers;
using Garvotor.Ads.GoogleMobileAds;
using Garvotor.Ads.Framework;
using System;
using UniRx;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.Infrastructure.Service;
using static Garvotor.Fenix.Shared.Infrastructure.Metrics;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shop.Infrastructure;

namespace Garvotor.Fenix.Shared.UnityDelivery.Ads
{
    public class AdsFactory
    {

        /// <summary>
        /// Static caches: each stays null until its accessor first runs, then that instance is
        /// reused for the rest of the process.
        /// </summary>
        private static AdsService adsService;
        private static InterstitialService classicInterstitialService;
        private static InterstitialService streaksInterstitialService;
        private static InterstitialService battleInterstitialService;
        private static VipPassSubscriptionChecker vipPassSubscriptionChecker;

        private static AdsService InitializeAdsService()
        {
            var errorReports = InfrastructureFactory.ErrorReporter();
            var config = LoadConfig();
            var service = InstantiateAdsService(
                config, new Garvotor.Ads.Providers.IAdsProvider[] { new GoogleMobileAdsProvider("GoogleMobileAds") }
            );
            // Forwards each error the ads service emits to the error reporter for as long as the
            // service lives.
            service.ErrorEmmiter.Subscribe(error => {
                errorReports.AdError(error);
            });
            return service;
        }

        private static Config LoadConfig()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(GetConfigFilePath());
            var json = text.text;
            return ConfigParser.Parse(json);
        }

        private static AdsService InstantiateAdsService(Config config, params IAdsProvider[] providers)
        {
          return new AdsService(config, providers);
        }

        private static AdsService AdsService()
        {
            // Creates the shared service on first use; every entry point below reuses it
            // afterwards.
            return adsService ?? (adsService = InitializeAdsService());
        }

        public static VipPassSubscriptionChecker VipPassSubscriptionChecker() {
            // A single checker around the shop service answers the VIP test for every ad entry
            // point.
            return vipPassSubscriptionChecker ?? (vipPassSubscriptionChecker = new VipPassSubscriptionChecker(InfrastructureFactory.ShopService()));
        }

        public static InterstitialService CreateClassicInterstitialAdsEntryPoint() {
            if (classicInterstitialService == null) {
                // The predicate is a lambda, so VIP status is read whenever the wrapper invokes it
                // rather than once at creation.
                classicInterstitialService = new ConditionalInterstitialService(
                    new PlatformInterstitialService(
                        AdsService(), 
                        InfrastructureFactory.Metrics(),
                        "interstitial",
                        Placement.ClassicGame
                    ),
                    () => {
                        return !VipPassSubscriptionChecker().Check();
                    }
                );
            }
            return classicInterstitialService;
        }

        public static InterstitialService CreateStreaksInterstitialAdsEntryPoint() {
            if (streaksInterstitialService == null) {
                streaksInterstitialService = new ConditionalInterstitialService(
                    new PlatformInterstitialService(
                        AdsService(), 
                        InfrastructureFactory.Metrics(),
                        "interstitial",
                        Placement.StreaksMode
                    ),
                    () => {
                        return !VipPassSubscriptionChecker().Check();
                    }
                );
            }
            return streaksInterstitialService;
        }

        public static InterstitialService CreateBattleInterstitialAdsEntryPoint() {
            if (battleInterstitialService == null) {
                // Battle mode uses the "duel_interstitial" ad unit name, while classic and streaks
                // share "interstitial" and differ only by placement.
                battleInterstitialService = new ConditionalInterstitialService(
                    new PlatformInterstitialService(
                        AdsService(), 
                        InfrastructureFactory.Metrics(),
                        "duel_interstitial",
                        Placement.BattleMode
                    ),
                    () => {
                        return !VipPassSubscriptionChecker().Check();
                    }
                );
            }
            return battleInterstitialService;
        }

        public static RewardedVideoService CreateRewardedVideoAdsEntryPoint() {
            // Not cached: each call returns a new wrapper over the shared AdsService, with no VIP
            // condition.
            return new RewardedVideoService(AdsService());
        }

        public static BannerService CreateBannerAdsEntryPoint(string placement) {
            // A new banner service per call, keyed by the caller's placement and gated by the same
            // not-VIP predicate as the interstitials.
            return new ConditionalBannerService(
                new PlatformBannerService(
                    AdsService(),
                    InfrastructureFactory.Metrics(),
                    placement
                ),
                () => {
                    return !VipPassSubscriptionChecker().Check();
                }
            );
        }

        private static string GetConfigFilePath() {
            // The dev file is used only when ClientEnviroment.IsDev() is true.
            return ClientEnviroment.IsDev() ? "ads-android-dev" : "ads-android-prod";
        }
    }
}
