/*
 * Shows one category's final score pair; Key names the category that the end-of-battle modal looks
 * up.
 */
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.EndOfBattle {
    public class CategoryScore : MonoBehaviour {
        [SerializeField] public Garvotor.Fenix.Shared.Core.Domain.Category Key;

        public void SetScore(int playerScore, int opponentScore) {
            // The text reads player first, for example "3 - 1". GetComponentInChildren also
            // searches this object itself.
            GetComponentInChildren<TextMeshProUGUI>().text = playerScore + " - " + opponentScore;
        }
    }
}
