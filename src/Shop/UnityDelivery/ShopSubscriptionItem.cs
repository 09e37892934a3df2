/*
 * Fills in one subscription option. Show hooks the purchase button to the caller's callback with
 * the product id, sets the price and a translated duration label, then sets up the optional
 * free-trial block. The trial block is only touched when its root object is assigned. In that case
 * it is shown or hidden by trialPeriodAvailable, and its message and disclaimer are filled either
 * way.
 */
using System;
using Garvotor.Fenix.DevelopmentTools;
using Garvotor.Fenix.Shop.Domain;
using Garvotor.Translation;
using Garvotor.UnityTranslationClient;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class ShopSubscriptionItem : MonoBehaviour
    {
        [SerializeField]
        private Button purchaseButton;
        [SerializeField]
        private TextMeshProUGUI priceText;
        [SerializeField]
        private TextMeshProUGUI subscriptionTime;
        [CanBeNull]
        [SerializeField]
        private GameObject trialPeriodMessage;
        [CanBeNull]
        [SerializeField]
        private TextMeshProUGUI trialPeriodMessageText;
        [CanBeNull]
        [SerializeField]
        private ParameterizedLocalizedTextMeshPro trialPeriodDisclaimerText;

        private const string DurationTid = "TID_months_duration";
        private const string FreeTrialTid = "TID_subscription_trial";
        /// <summary>
        /// Fixed trial length in days, used as the count for the translated trial message.
        /// </summary>
        private const int DaysFreeTrial = 7;

        public void Show(Action<string> onPurchase, string productId, string price, SubscriptionDuration duration,
            bool trialPeriodAvailable, Translator translator)
        {
            purchaseButton.onClick.AddListener(() => { onPurchase(productId); });

            priceText.text = price;
            // The duration key is translated with duration.Amount as the count, so a three-month
            // option passes 3.
            subscriptionTime.text = translator.TranslateSingularOrPlural(DurationTid, duration.Amount);

            SetFreeTrialMessageIfAvailable(trialPeriodAvailable, translator, price);
        }

        private void SetFreeTrialMessageIfAvailable(bool trialPeriodAvailable, Translator translator, string price)
        {
            // With no trial root assigned the method stops here, and the trial message text and
            // disclaimer fields are not used.
            if (trialPeriodMessage == null)
            {
                return;
            }
            trialPeriodMessage.SetActive(trialPeriodAvailable);
            trialPeriodMessageText.text = translator.TranslateSingularOrPlural(FreeTrialTid, DaysFreeTrial);
            trialPeriodDisclaimerText.RefreshByPosition(price);
        }
    }
}
