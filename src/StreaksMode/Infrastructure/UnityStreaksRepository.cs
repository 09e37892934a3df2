/*
 * Stores in Unity PlayerPrefs whether the streaks rules modal has been shown, so the flag persists
 * across sessions.
 */
using Garvotor.Fenix.StreaksMode.Core;
using UnityEngine;

namespace Garvotor.Fenix.StreaksMode.Infrastructure
{
    public class UnityStreaksRepository : StreaksRepository
    {
        /// <summary>
        /// The key holds 0 once the modal has been shown. A missing key reads as 1, so a fresh
        /// install, or one after Reset, shows it.
        /// </summary>
        private const int Shown = 0;
        private const int NotShown = 1;
        private const string RulesModalShownKey = "streak_mode_rules_modal_shown";

        public bool ShouldShowModal()
        {
            return PlayerPrefs.GetInt(RulesModalShownKey, NotShown) == NotShown;
        }

        public void RulesModalShown()
        {
            PlayerPrefs.SetInt(RulesModalShownKey, Shown);
        }
        
        public void Reset()
        {
            PlayerPrefs.DeleteKey(RulesModalShownKey);
        }
    }
}
