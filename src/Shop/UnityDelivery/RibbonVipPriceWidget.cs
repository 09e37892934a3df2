/*
 * A ribbon that shows a price string. Show sets the text and then activates the object, and Hide
 * only deactivates it.
 */
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class RibbonVipPriceWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI price;

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show(string priceValue)
        {
            price.text = priceValue;
            gameObject.SetActive(true);
        }
    }
}
