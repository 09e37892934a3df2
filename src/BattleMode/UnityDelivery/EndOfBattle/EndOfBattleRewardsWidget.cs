/*
 * Displays the crowns earned as a plain number.
 */
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.EndOfBattle {
    public class EndOfBattleRewardsWidget : MonoBehaviour {
        [SerializeField]
        private TextMeshProUGUI crowns;

        public void Set(int crownsAmount) {
            crowns.text = crownsAmount.ToString();
        }
    }
}
