// Stand-in for Garvotor.Ads (ads framework): only the members this game calls. No ad is ever shown:
// a requested placement shows at once and reports it closed on the next frame; it never rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Providers;
using UnityEngine;

namespace Garvotor.Ads.Framework
{
    public class AdsService
    {
        private readonly Config config;
        private readonly IAdsProvider[] providers;
        private readonly HashSet<string> loaded = new HashSet<string>();
        private readonly System.Reactive.Subjects.Subject<Exception> errors = new System.Reactive.Subjects.Subject<Exception>();

        public AdsService(Config config, params IAdsProvider[] providers)
        {
            this.config = config;
            this.providers = providers;
        }

        public IObservable<Exception> ErrorEmmiter => errors;

        /// <summary>Loads the placement; an unknown placement or provider is reported on ErrorEmmiter.</summary>
        public void Request(string placement)
        {
            if (!config.Placements.TryGetValue(placement, out var settings))
            {
                errors.OnNext(new Exception("Ads placement not configured: " + placement));
                return;
            }
            if (providers.All(provider => provider.Name != settings.Provider))
            {
                errors.OnNext(new Exception("Ads provider not available: " + settings.Provider));
                return;
            }
            loaded.Add(placement);
        }

        public bool Has(string placement)
        {
            return loaded.Contains(placement);
        }

        /// <summary>False when the placement is not loaded. Interstitials and rewarded videos are used up
        /// by showing them; a banner stays loaded.</summary>
        public bool Show(string placement, AdEvents events)
        {
            if (!Has(placement))
            {
                return false;
            }
            if (config.Placements[placement].Format != AdFormat.Banner)
            {
                loaded.Remove(placement);
            }
            FrameLoop.Post(() => events.OnClose());
            return true;
        }

        // Nothing is on screen; the banner stays loaded for the next Show.
        public void HideBanner(string placement)
        {
        }
    }

    public enum AdFormat
    {
        Interstitial,
        RewardedVideo,
        Banner
    }

    public class PlacementConfig
    {
        public AdFormat Format;
        public string Provider;
    }

    public class Config
    {
        public readonly Dictionary<string, PlacementConfig> Placements = new Dictionary<string, PlacementConfig>();
    }

    /// <summary>
    /// Reads the ads config text, a JSON object of placements by name, e.g.
    /// {"interstitial": {"format": "interstitial", "provider": "GoogleMobileAds"}}. Formats: interstitial,
    /// rewarded_video, banner. Other fields (such as the ad unit id) are not read.
    /// </summary>
    public static class ConfigParser
    {
        public static Config Parse(string json)
        {
            var config = new Config();
            foreach (var placement in Newtonsoft.Json.Linq.JObject.Parse(json).Properties())
            {
                config.Placements[placement.Name] = new PlacementConfig
                {
                    Format = Enum.Parse<AdFormat>(((string) placement.Value["format"]).Replace("_", ""), true),
                    Provider = (string) placement.Value["provider"]
                };
            }
            return config;
        }
    }
}
