/*
 * Backs feature toggles and string configuration with Firebase Remote Config. The constructor
 * installs default values and the developer-mode setting. Refresh fetches remote values and, on
 * success, activates them and emits the activation result; otherwise it signals an error.
 * IsEnabled and GetConfig read the active values, so they return defaults or earlier activated
 * values until a Refresh succeeds.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core.Service;
using Firebase.RemoteConfig;
using UniRx;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    public class FirebaseFeatureService : FeatureToggleService, FeatureConfigService
    {
        /// <summary>
        /// Holds the observer of the most recent Refresh subscription. FetchComplete reports to
        /// this field, so overlapping refreshes all report to the newest subscriber.
        /// </summary>
        private IObserver<bool> activateFetchedEmitter;
        private readonly TimeSpan cacheExpiration;

        public FirebaseFeatureService(IDictionary<string, object> defaultConfiguration, TimeSpan cacheExpiration,
            bool developmentMode)
        {
            this.cacheExpiration = cacheExpiration;
            FirebaseRemoteConfig.SetDefaults(defaultConfiguration);
            SetDevelopmentMode(developmentMode);
        }

        private void SetDevelopmentMode(bool developmentMode)
        {
            var settings = new ConfigSettings {IsDeveloperMode = developmentMode};
            FirebaseRemoteConfig.Settings = settings;
        }

        public IObservable<bool> Refresh()
        {
            return Observable.Create<bool>(emitter =>
            {
                activateFetchedEmitter = emitter;
                // The fetch starts on subscription, not when Refresh is called, and it reuses
                // cached values younger than cacheExpiration.
                FirebaseRemoteConfig.FetchAsync(cacheExpiration)
                    .ContinueWith(FetchComplete);
                // There is nothing to cancel, so disposing the subscription does not stop the
                // fetch.
                return UniRx.Disposable.Empty;
            });
        }

        public bool IsEnabled(string featureName)
        {
            var configValue = FirebaseRemoteConfig.GetValue(featureName);
            var parsedConfigValue = ParseConfigValue(configValue);
            return parsedConfigValue;
        }

        public string GetConfig(string featureName)
        {
            var configValue = FirebaseRemoteConfig.GetValue(featureName);
            return configValue.StringValue;
        }

        private bool ParseConfigValue(ConfigValue configValue)
        {
            var parsedConfigValue = false;
            // An empty value gives false without parsing. TryParse accepts "true" or "false" in
            // any letter case, and any other text gives false.
            if (configValue.StringValue.Length > 0)
                Boolean.TryParse(configValue.StringValue, out parsedConfigValue);

            return parsedConfigValue;
        }

        private void FetchComplete(System.Threading.Tasks.Task fetchTask)
        {
            var info = FirebaseRemoteConfig.Info;
            // Success is judged from LastFetchStatus, not from the task's own outcome.
            if (info.LastFetchStatus == LastFetchStatus.Success)
            {
                // Emits the bool returned by ActivateFetched, then completes.
                activateFetchedEmitter.OnNext(FirebaseRemoteConfig.ActivateFetched());
                activateFetchedEmitter.OnCompleted();
            }
            else
            {
                activateFetchedEmitter.OnError(new Exception("Fetch failed for unknown reason."));
            }
        }
    }
}
