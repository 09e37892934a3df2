/*
 * Language picker set up with a Translator; it can preselect a code and raises OnLanguageSelected
 * with a language code string.
 */
using Garvotor.Translation;
using System;

namespace Garvotor.Fenix.ClassicMode.Presentation
{
    public interface LanguageSelectionWidget
    {
        event Action<string> OnLanguageSelected;

        void Setup(Translator translator);
        void SelectLanguage(string languageCode);
    }
}
