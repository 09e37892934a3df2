/*
 * Gives the language for each game mode and the supported languages as a dictionary keyed by code.
 * It also lets the classic mode language be overridden and checked.
 */
using System.Collections.Generic;

namespace Garvotor.Fenix.Shared.Core.Service
{
    public interface GameLanguageService
    {
        string GetForBattleMode();
        string GetForStreaksMode();
        string GetForClassicMode();
        Dictionary<string, string> SupportedLanguagesByCode();
        bool IsClassicModeLanguageOverriden();
        void SetClassicModeOverride(string languageCode);
    }
}
