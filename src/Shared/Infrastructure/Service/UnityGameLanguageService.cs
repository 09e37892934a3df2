/*
 * Resolves which language the game content uses. A player override is kept in PlayerPrefs under
 * one key. Without it, the device language is used if it is in the supported table, and English
 * otherwise. Streaks and battle modes read the same setting as classic mode.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Shared.Core.Service;
using UnityEngine;

namespace Garvotor.Fenix.Shared.Infrastructure.Service
{
    public class UnityGameLanguageService : GameLanguageService
    {
        private const string GameLanguageKey = "gameLanguage/classic";
        private const string DefaultLanguage = "EN";

        /// <summary>
        /// Maps language codes to display names. SupportedLanguagesByCode returns this same
        /// instance, so a change made through either also affects the default-language check.
        /// </summary>
        public readonly Dictionary<string, string> SupportedLanguages = new Dictionary<string, string>
        {
            {DefaultLanguage, "English"},
            {"ES", "Español"},
            {"PT", "Português"},
            {"FR", "Français"},
            {"IT", "Italiano"},
            {"CA", "Català"},
            {"DE", "Deutsch"},
            {"NL", "Nederlands"},
            {"RU", "Русский"},
            {"SV", "Svenska"},
            {"NW", "Norsk"},
            {"DA", "Dansk"},
            {"FI", "Suomi"},
            {"TR", "Türkçe"},
            {"EL", "Ελληνικά"},
            {"PL", "Polski"},
            {"RO", "Română"},
            {"VI", "Tiếng Việt"},
        };

        private readonly ApplicationLanguage applicationLanguage;

        public UnityGameLanguageService(ApplicationLanguage applicationLanguage)
        {
            this.applicationLanguage = applicationLanguage;
        }
        
        public Dictionary<string, string> SupportedLanguagesByCode()
        {
            return SupportedLanguages;
        }

        public string GetForClassicMode()
        {
            // Example: with no stored key, a device language whose upper-cased string form is "FR"
            // gives "FR", and one missing from the table gives "EN".
            return PlayerPrefs.HasKey(GameLanguageKey) ? PlayerPrefs.GetString(GameLanguageKey): GetDefaultLanguage();
        }

        public bool IsClassicModeLanguageOverriden()
        {
            return PlayerPrefs.HasKey(GameLanguageKey);
        }

        public void SetClassicModeOverride(string languageCode)
        {
            // Choosing the current default clears the override instead of storing it.
            // IsClassicModeLanguageOverriden then reports false, and a later change of device
            // language is followed again.
            if (languageCode == GetDefaultLanguage())
            {
                PlayerPrefs.DeleteKey(GameLanguageKey);
                return;
            }
            
            PlayerPrefs.SetString(GameLanguageKey, languageCode);
        }

        public string GetForStreaksMode()
        {
            return GetForClassicMode();
        }

        public string GetForBattleMode()
        {
            return GetForClassicMode();
        }

        private string GetDefaultLanguage()
        {
            // The upper-cased string must match a key exactly; the dictionary uses the default,
            // case-sensitive comparer.
            var systemLanguage = applicationLanguage.Get().ToString().ToUpper();
            return SupportedLanguages.ContainsKey(systemLanguage) ? systemLanguage : DefaultLanguage;
        }
    }
}
