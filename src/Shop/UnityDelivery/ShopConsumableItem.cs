/*
 * One item row in a bundle card that displays an amount. It deactivates itself in Awake, so only
 * rows that are later given an amount through Show become visible.
 */
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class ShopConsumableItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI amountText;

        private void Awake()
        {
            gameObject.SetActive(false);
        }

        public void Show(string amount)
        {
            gameObject.SetActive(true);
            amountText.text = amount;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
