/*
 * Remembers in PlayerPrefs whether the battle rules modal has been shown. A missing key reads as
 * NotShown, so ShouldShow returns true until RulesShown stores 0, and Reset deletes the key so it
 * returns true again.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.Infraestructure
{
    public class UnityBattleRulesRepository : BattleRulesRepository
    {
        private const int Shown = 0;
        private const int NotShown = 1;
       
        private const string RulesModalShownKey = "battle_mode_rules_modal_shown";
        
        public bool ShouldShow()
        {
            return PlayerPrefs.GetInt(RulesModalShownKey, NotShown) == NotShown;
         }

        public void RulesShown()
        {
            PlayerPrefs.SetInt(RulesModalShownKey, Shown);
         }

        public void Reset()
        {
            PlayerPrefs.DeleteKey(RulesModalShownKey);
        }
    }
}
