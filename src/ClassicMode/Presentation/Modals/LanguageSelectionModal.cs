/*
 * Language modal filled by SetSupportedLanguages from a string-to-string map. It has a selected
 * code, and OnSelect, OnAccept and OnClose report the user's actions.
 */
using System;
using System.Collections.Generic;

namespace Garvotor.Fenix.ClassicMode.Presentation.Modals
{
    public interface LanguageSelectionModal
    {
        event Action<string> OnSelect;
        event Action OnClose;
        event Action OnAccept;

        void Open();
        void Close();
        void SetSupportedLanguages(Dictionary<string, string> supportedLanguages);
        void SetSelectedLanguage(string languageCode);
    }
}
