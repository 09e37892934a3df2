// Stand-in for the Unity engine: PlayerPrefs, kept in playerprefs.json in the folder named by FENIX_PLAYERPREFS_DIR.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static Dictionary<string, JValue> values;

        private static string FilePath =>
            Path.Combine(Environment.GetEnvironmentVariable("FENIX_PLAYERPREFS_DIR") ?? Path.Combine(Path.GetTempPath(), "fenix-playerprefs"),
                "playerprefs.json");

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, JTokenType.String, out var value) ? (string) value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, JTokenType.Integer, out var value) ? (int) value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Get(key, JTokenType.Float, out var value) ? (float) value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, new JValue(value));
        }

        public static void SetInt(string key, int value)
        {
            Set(key, new JValue(value));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, new JValue((double) value));
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Values().ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                Values().Remove(key);
                Save();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values().Clear();
                Save();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values(), Formatting.Indented));
            }
        }

        private static bool Get(string key, JTokenType type, out JValue value)
        {
            lock (gate)
            {
                return Values().TryGetValue(key, out value) && value.Type == type;
            }
        }

        private static void Set(string key, JValue value)
        {
            lock (gate)
            {
                Values()[key] = value;
                // In this stub, each Set writes the whole file at once, and so do DeleteKey and
                // DeleteAll. Unity instead keeps changes in memory until Save is called or the
                // application quits.
                Save();
            }
        }

        private static Dictionary<string, JValue> Values()
        {
            if (values == null)
            {
                values = File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, JValue>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, JValue>();
            }
            return values;
        }
    }
}
