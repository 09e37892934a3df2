/*
 * Shows a reward count as "x" followed by the amount and activates itself; Hide deactivates it
 * again.
 */
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.Progress.UnityDelivery.Widgets
{
    public class LevelRewardWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI rewardAmount;

        public void Show(int amount)
        {
            rewardAmount.text = "x" + amount;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
