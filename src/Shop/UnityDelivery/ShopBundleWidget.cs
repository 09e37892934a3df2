/*
 * Fills one bundle card with a purchase button that reports the product id, a row per known
 * currency, the price and name, and at most one offer sign. Show is the entry point. It sets the
 * items, text and button, then either switches on the single sign that matches the offer or clears
 * every sign when there is no offer.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shop.Domain;
using Functional.Maybe;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class ShopBundleWidget : MonoBehaviour
    {
        [SerializeField] private Button purchaseButton;
        [SerializeField] private ShopConsumableItem bombsItem;
        [SerializeField] private ShopConsumableItem doubleGuessesItem;
        [SerializeField] private ShopConsumableItem extraTimesItem;
        [SerializeField] private ShopConsumableItem skipsItem;
        [SerializeField] private ShopConsumableItem goldItem;
        [SerializeField] private ShopConsumableItem livesItem;
        [SerializeField] private TextMeshProUGUI priceText;
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private GameObject newSign;
        [SerializeField] private GameObject saleSign;
        [SerializeField] private GameObject recommendedSign;
        [SerializeField] private RibbonVipBenefitWidget vipMoreGoldSign;
        [SerializeField] private RibbonVipBenefitWidget vipMorePowerUpsSign;

        public void Show(Action<string> onPurchase, string productId, string productName, string price,
            List<ProductItem> productItems, Maybe<Offer> maybeOffer)
        {
            // Unity keeps earlier onClick listeners, and nothing here removes them, so calling
            // Show again on the same card adds another callback.
            purchaseButton.onClick.AddListener(() => onPurchase(productId));
            // Items in a currency with no matching row are ignored. Rows not named in the list
            // keep their current state.
            productItems.ForEach(SetItem);
            priceText.text = price;
            nameText.text = productName;
            maybeOffer.Do(ActivateOfferSign).DoWhenAbsent(DeactivateAllOfferSigns);
        }

        /// <summary>
        /// The VIP ribbons are checked for null because a card may have them unassigned. The other
        /// three signs must be assigned.
        /// </summary>
        private void DeactivateAllOfferSigns()
        {
            recommendedSign.SetActive(false);
            saleSign.SetActive(false);
            newSign.SetActive(false);
            if (vipMorePowerUpsSign != null)
            {
                vipMorePowerUpsSign.Hide();
            }

            if (vipMoreGoldSign != null)
            {
                vipMoreGoldSign.Hide();
            }
        }

        /// <summary>
        /// Clears all signs first so that only one is ever on. Types with no case, such as
        /// VipPrice, leave every sign off. A VIP offer reaching a card without the matching ribbon
        /// throws, since Show is called here without a null check.
        /// </summary>
        private void ActivateOfferSign(Offer offer)
        {
            DeactivateAllOfferSigns();

            switch (offer.Type)
            {
                case OfferType.Recommended:
                    recommendedSign.SetActive(true);
                    break;
                case OfferType.Sale:
                    saleSign.SetActive(true);
                    break;
                case OfferType.New:
                    newSign.SetActive(true);
                    break;
                case OfferType.VipExtraPowerUps:
                    vipMorePowerUpsSign.Show(offer.Benefit.ToString());
                    break;
                case OfferType.VipExtraGold:
                    vipMoreGoldSign.Show(offer.Benefit.ToString());
                    break;
            }
        }

        /// <summary>
        /// Gold shows the bare amount and every other currency gets an "x" prefix. Example: Bombs
        /// with amount 3 shows "x3", while Gold with amount 500 shows "500".
        /// </summary>
        private void SetItem(ProductItem product)
        {
            if (product.Product == Currency.Bombs)
            {
                bombsItem.Show("x" + product.Amount);
            }
            else if (product.Product == Currency.DoubleGuesses)
            {
                doubleGuessesItem.Show("x" + product.Amount);
            }
            else if (product.Product == Currency.ExtraTimes)
            {
                extraTimesItem.Show("x" + product.Amount);
            }
            else if (product.Product == Currency.Skips)
            {
                skipsItem.Show("x" + product.Amount);
            }
            else if (product.Product == Currency.Gold)
            {
                goldItem.Show(product.Amount.ToString());
            }
            else if (product.Product == Currency.Lives)
            {
                livesItem.Show("x" + product.Amount);
            }
        }
    }
}
