/*
 * Decides the app's language code. A value saved in PlayerPrefs under the override key takes
 * precedence; otherwise the device's system language is looked up in a fixed table. SetOverride,
 * HasOverride and ClearOverride write, test and remove that key. GetLanguageCodeForTranslator
 * turns the chosen code into text. An unmapped system language or an unparsable override falls
 * back to English.
 */
using UnityEngine;
using System;
using Garvotor.Collections;
using Functional.Maybe;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure
{
    public class UnityApplicationLanguage : ApplicationLanguage
    {
        /// <summary>
        /// PlayerPrefs key for the override, stored as the enum name in text form.
        /// </summary>
        private const string SelectedLanguage = "applicationLanguage/selected";

        /// <summary>
        /// Catalan maps to Spanish; any system language missing from this table becomes en in
        /// GetLanguageCode.
        /// </summary>
        private readonly Map<SystemLanguage, LanguageCode> languages = Map.Of<SystemLanguage, LanguageCode>(
            Entry.Create(SystemLanguage.Spanish, LanguageCode.es),
            Entry.Create(SystemLanguage.Catalan, LanguageCode.es),
            Entry.Create(SystemLanguage.English, LanguageCode.en),
            Entry.Create(SystemLanguage.French, LanguageCode.fr),
            Entry.Create(SystemLanguage.Italian, LanguageCode.it),
            Entry.Create(SystemLanguage.Portuguese, LanguageCode.pt),
            Entry.Create(SystemLanguage.Russian, LanguageCode.ru),
            Entry.Create(SystemLanguage.Turkish, LanguageCode.tr),
            Entry.Create(SystemLanguage.German, LanguageCode.de),
            Entry.Create(SystemLanguage.Danish, LanguageCode.da),
            Entry.Create(SystemLanguage.Finnish, LanguageCode.fi),
            Entry.Create(SystemLanguage.Norwegian, LanguageCode.nb),
            Entry.Create(SystemLanguage.Dutch, LanguageCode.nl),
            Entry.Create(SystemLanguage.Swedish, LanguageCode.sv),
            Entry.Create(SystemLanguage.Vietnamese, LanguageCode.vi));

        /// <summary>
        /// Each code maps to its own enum name, so looking up LanguageCode.fr returns "fr".
        /// </summary>
        private readonly Map<LanguageCode, string> translatorCodes = Map.Of<LanguageCode, string>(
            Entry.Create(LanguageCode.es, LanguageCode.es.ToString()),
            Entry.Create(LanguageCode.es, LanguageCode.es.ToString()),
            Entry.Create(LanguageCode.en, LanguageCode.en.ToString()),
            Entry.Create(LanguageCode.fr, LanguageCode.fr.ToString()),
            Entry.Create(LanguageCode.it, LanguageCode.it.ToString()),
            Entry.Create(LanguageCode.pt, LanguageCode.pt.ToString()),
            Entry.Create(LanguageCode.ru, LanguageCode.ru.ToString()),
            Entry.Create(LanguageCode.tr, LanguageCode.tr.ToString()),
            Entry.Create(LanguageCode.de, LanguageCode.de.ToString()),
            Entry.Create(LanguageCode.da, LanguageCode.da.ToString()),
            Entry.Create(LanguageCode.fi, LanguageCode.fi.ToString()),
            Entry.Create(LanguageCode.nb, LanguageCode.nb.ToString()),
            Entry.Create(LanguageCode.nl, LanguageCode.nl.ToString()),
            Entry.Create(LanguageCode.sv, LanguageCode.sv.ToString()),
            Entry.Create(LanguageCode.vi, LanguageCode.vi.ToString()));

        public LanguageCode Get()
        {
            // Any override, whether valid or not, is handled inside this branch; the system
            // language is used only when no override key exists.
            if (HasOverride())
            {
                string value = PlayerPrefs.GetString(SelectedLanguage);
                LanguageCode front;
                try
                {
                    // Enum.Parse here is case-sensitive: a saved "fr" parses, while "FR" or an
                    // empty string throws and drops to the system language.
                    front = (LanguageCode)Enum.Parse(typeof(LanguageCode), value);
                }
                catch (Exception)
                {
                    front = GetLanguageCode(Application.systemLanguage);
                }
                return front;
            }

            return GetLanguageCode(Application.systemLanguage);
        }

        private LanguageCode GetLanguageCode(SystemLanguage systemLanguage)
        {
            // Example: SystemLanguage.Japanese is not in the table, so this returns
            // LanguageCode.en.
            return languages.Get(systemLanguage).OrElse(LanguageCode.en);
        }

        public string GetLanguageCodeForTranslator()
        {
            // Get always returns a code; the English default applies only when that code has no
            // translator entry.
            return translatorCodes.Get(Get()).OrElse(GetDefault());
        }

        public bool HasOverride()
        {
            return PlayerPrefs.HasKey(SelectedLanguage);
        }

        public void SetOverride(string language)
        {
            // The text is stored unchecked; Get validates it only when reading it back.
            PlayerPrefs.SetString(SelectedLanguage, language);
        }

        public void ClearOverride()
        {
            PlayerPrefs.DeleteKey(SelectedLanguage);
        }

        public string GetDefault()
        {
            // English in text form, used as the fallback for translator codes.
            return LanguageCode.en.ToString();
        }
    }
}
