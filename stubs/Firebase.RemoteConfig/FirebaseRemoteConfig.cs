// Stand-in for Firebase.RemoteConfig (remote settings): only the members this game calls. It serves the
// defaults, overridden by the JSON object in the file named by the FENIX_REMOTE_CONFIG environment variable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        private const string FileVariable = "FENIX_REMOTE_CONFIG";

        private static readonly Dictionary<string, string> Defaults = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> Active = new Dictionary<string, string>();
        private static Dictionary<string, string> fetched;

        public static ConfigSettings Settings { get; set; } = new ConfigSettings();

        public static ConfigInfo Info { get; } = new ConfigInfo();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            foreach (var entry in defaults)
                Defaults[entry.Key] = entry.Value is bool flag
                    ? (flag ? "true" : "false")
                    : Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>Reads the settings file; an unset variable fetches nothing and succeeds.</summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            // The cache expiration is ignored, so each call reads the file again, unlike Firebase,
            // which serves cached values until they expire.
            try
            {
                var values = new Dictionary<string, string>();
                var path = Environment.GetEnvironmentVariable(FileVariable);
                if (!string.IsNullOrEmpty(path))
                    foreach (var property in JObject.Parse(File.ReadAllText(path)).Properties())
                        values[property.Name] = property.Value.Type == JTokenType.String
                            ? (string) property.Value
                            : property.Value.ToString(Newtonsoft.Json.Formatting.None);
                fetched = values;
                Info.LastFetchStatus = LastFetchStatus.Success;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("[RemoteConfig] cannot read " + FileVariable + ": " + e.Message);
                Info.LastFetchStatus = LastFetchStatus.Failure;
            }
            return Task.CompletedTask;
        }

        /// <summary>Makes the last fetched values current; false if there was nothing to activate.</summary>
        public static bool ActivateFetched()
        {
            if (fetched == null)
                return false;
            foreach (var entry in fetched)
                Active[entry.Key] = entry.Value;
            fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            if (Active.TryGetValue(key, out var value) || Defaults.TryGetValue(key, out value))
                return new ConfigValue(value);
            return new ConfigValue(string.Empty);
        }
    }

    public class ConfigSettings
    {
        /// <summary>
        /// Stored but read nowhere here; in Firebase, developer mode lifts fetch throttling.
        /// </summary>
        public bool IsDeveloperMode { get; set; }
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
    }

    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public struct ConfigValue
    {
        public ConfigValue(string stringValue)
        {
            StringValue = stringValue;
        }

        public string StringValue { get; }
    }
}
