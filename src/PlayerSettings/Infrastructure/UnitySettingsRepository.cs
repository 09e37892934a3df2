using Garvotor.Fenix.PlayerSettings.Core;
using UnityEngine;

namespace Garvotor.Fenix.PlayerSettings.Infrastructure
{
    /// <summary>
    /// Keeps each toggle in PlayerPrefs as 0 or 1 under "settings/" and its name; a toggle never
    /// set reads as on.
    /// </summary>
    public class UnitySettingsRepository : SettingsRepository
    {
        private const int False = 0;
        private const int True = 1;
        private const string KeyPrefix = "settings/";

        public void Set(ToggleProperty property, bool active)
        {
            PlayerPrefs.SetInt(KeyFor(property), active ? True : False);
        }

        public bool Get(ToggleProperty property)
        {
            return PlayerPrefs.GetInt(KeyFor(property), True) == True;
        }

        private static string KeyFor(ToggleProperty property)
        {
            return KeyPrefix + property;
        }
    }
}
