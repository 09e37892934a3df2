/*
 * Groups subscription options under one container. Initialize stores the purchase callback and the
 * translator, and each AddOption call instantiates another ShopSubscriptionItem there and hands it
 * those stored values. Initialize must therefore run before the first AddOption.
 */
using System;
using Garvotor.Fenix.Shop.Domain;
using Garvotor.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class ShopSubscriptionProductWidget : MonoBehaviour
    {
        [SerializeField]
        private Transform optionsContainer;
        [SerializeField]
        private ShopSubscriptionItem subscriptionItemPrefab;

        private Action<string> purchaseButtonCallback;
        private Translator translator;

        public void Initialize(Action<string> onPurchase, Translator theTranslator)
        {
            translator = theTranslator;
            purchaseButtonCallback = onPurchase;
        }

        public void AddOption(string productId, string price, SubscriptionDuration duration, bool trialPeriodAvailable)
        {
            // Items are appended to the container in call order, one per AddOption call.
            var subscriptionItem = Instantiate(subscriptionItemPrefab, optionsContainer);
            subscriptionItem.Show(purchaseButtonCallback, productId, price, duration, trialPeriodAvailable, translator);
        }
    }
}
