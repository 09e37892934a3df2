/*
 * Shows one purchasable shop product. Initialize wires the purchase button to the caller's
 * callback with this product's id and writes the amount and the already formatted price. It then
 * either switches on the one offer sign that matches the offer or hides every sign when no offer
 * is given.
 */
using System;
using Garvotor.Fenix.Shop.Domain;
using Functional.Maybe;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class ShopProductWidget : MonoBehaviour
    {
        [SerializeField]
        private Button purchaseButton;
        [SerializeField]
        private TextMeshProUGUI amountText;
        [SerializeField]
        private TextMeshProUGUI priceText;
        [SerializeField]
        private GameObject newSign;
        [SerializeField]
        private RibbonVipPriceWidget vipPriceSign;

        public void Initialize(Action<string> onPurchase, string productId, string price, int amount, Maybe<Offer> maybeOffer)
        {
            // The lambda captures productId, so a click reports this product's id to onPurchase.
            purchaseButton.onClick.AddListener(() => { onPurchase(productId); });

            amountText.text = amount.ToString();
            priceText.text = price;

            maybeOffer
                .Do(ActivateOfferSign)
                .DoWhenAbsent(DeactivateAllOfferSigns);
        }

        private void DeactivateAllOfferSigns()
        {
            if (vipPriceSign != null)
                vipPriceSign.Hide();

            newSign.SetActive(false);
        }

        private void ActivateOfferSign(Offer offer)
        {
            // Hiding everything first means the widget shows at most one sign. An offer type with
            // no case below leaves all signs hidden.
            DeactivateAllOfferSigns();

            switch (offer.Type)
            {
                case OfferType.VipPrice:
                    offer.Price.Do(vipPriceSign.Show);

                    break;

                case OfferType.New:
                    newSign.SetActive(true);

                    break;
            }
        }
    }
}
