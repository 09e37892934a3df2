// Unity's part: the two scenes as the editor saved them, and the player settings.
using System;
using System.IO;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Social.UnityDelivery;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Scenes
    {
        /// <summary>
        /// An RC version, so ApiEnvironments reads api_environment; the PlayerPrefs folder (null keeps
        /// the one set); the data files shipped under src/Resources.
        /// </summary>
        public static void SetPlayerSettings(string api, string playerPrefsFolder)
        {
            var resources = Path.Combine(AppContext.BaseDirectory, "Resources");
            Environment.SetEnvironmentVariable("FENIX_RESOURCES_DIR", resources);
            Environment.SetEnvironmentVariable("FENIX_REMOTE_CONFIG", Path.Combine(resources, "remote-config.json"));
            if (playerPrefsFolder != null)
            {
                Environment.SetEnvironmentVariable("FENIX_PLAYERPREFS_DIR", playerPrefsFolder);
            }
            Application.version = "1.0-RC";
            PlayerPrefs.SetString("api_environment", api);
        }

        /// <summary>
        /// Opens the Loader scene, the first of the build, and registers Main for it to load.
        /// </summary>
        public static void Open()
        {
            SceneManager.Register("Main", BuildMain);
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            Place<Loader>("Loader", canvas.transform);
        }

        private static void BuildMain()
        {
            var canvas = new GameObject("MainCanvas").AddComponent<Canvas>();
            var context = Place<Context>("Context", null);
            context.canvas = canvas;
            context.gameObject.AddComponent<InternetChecker>();
        }

        // A scene object whose serialized fields hold placeholders.
        private static T Place<T>(string name, Transform parent) where T : Component
        {
            var placed = Object.Instantiate(Resources.Load<T>("Scenes/" + name), parent);
            placed.name = name;
            return placed;
        }
    }
}
