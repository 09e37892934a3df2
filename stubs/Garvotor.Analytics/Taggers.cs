// Stand-in for Garvotor.Analytics.Taggers (analytics service clients): only the members this game calls; they log.
using Garvotor.Analytics.Data;
using Newtonsoft.Json;

namespace Garvotor.Analytics.Taggers
{
    /// <summary>Logs each event it is given, under the service's name.</summary>
    public abstract class LoggingTagger : ITagger
    {
        private readonly string service;

        protected LoggingTagger(string service)
        {
            this.service = service;
        }

        public void TagEvent(string userId, string eventName, Properties userProperties, Properties properties)
        {
            UnityEngine.Debug.Log("[" + service + "] " + eventName + " " + JsonConvert.SerializeObject(properties) +
                                  " user " + userId + " " + JsonConvert.SerializeObject(userProperties));
        }

        public void TagRevenueEvent(string userId, RevenueProperties revenue)
        {
            UnityEngine.Debug.Log("[" + service + "] revenue " + JsonConvert.SerializeObject(revenue) + " user " + userId);
        }
    }

    public class AmplitudeTagger : LoggingTagger
    {
        /// <summary>
        /// The API key goes unused; nothing reaches Amplitude, which needs that key.
        /// </summary>
        public AmplitudeTagger(string apiKey) : base("Amplitude")
        {
        }
    }

    public class FabricTagger : LoggingTagger
    {
        public FabricTagger() : base("Fabric")
        {
        }
    }

    public class AppsFlyerTagger : LoggingTagger
    {
        private AppsFlyerTagger() : base("AppsFlyer")
        {
        }

        /// <summary>Starts install attribution for the app.</summary>
        public static AppsFlyerTagger ForAllPlatformsWith(string devKey, string appId, string bundleId)
        {
            // Dev key and app id go unused; the AppsFlyer SDK needs both to start.
            UnityEngine.Debug.Log("[AppsFlyer] started for " + bundleId);
            return new AppsFlyerTagger();
        }
    }
}
