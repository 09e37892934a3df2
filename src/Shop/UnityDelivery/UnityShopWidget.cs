/*
 * Builds the shop's product list inside productsContainer. Each Display call instantiates a bundle
 * or product prefab, fills it with the purchase event, id, price and offer, tracks its object in
 * products, and activates it. VIP subscription options are gathered into a single subscription
 * widget, created on the first option and reused afterwards. Reset destroys every tracked object
 * and forgets the subscription widget, so the next options start a new one. SetUp must supply the
 * translator before any bundle is displayed, and purchase handlers must be subscribed before
 * widgets are created.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Shop.Domain;
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Translation;
using Functional.Maybe;
using UnityEngine;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class UnityShopWidget : MonoBehaviour, ShopWidget
    {
        [SerializeField]
        private ShopBundleWidget specialBundlePrefab;
        [SerializeField]
        private ShopBundleWidget standardBundlePrefab;
        [SerializeField]
        private ShopBundleWidget vipBundlePrefab;
        [SerializeField]
        private ShopProductWidget standardProductPrefab;
        [SerializeField]
        private ShopProductWidget vipProductPrefab;
        [SerializeField]
        private ShopSubscriptionProductWidget subscriptionProductPrefab;

        [SerializeField]
        private Transform productsContainer;

        /// <summary>
        /// Every object created by this widget, including the subscription widget's object, so
        /// Reset can destroy them together.
        /// </summary>
        private readonly List<GameObject> products = new List<GameObject>();
        private Translator translator;
        /// <summary>
        /// Nothing until the first VIP pass option arrives. After that it holds the shared
        /// subscription widget that later options are added to.
        /// </summary>
        private Maybe<ShopSubscriptionProductWidget> vipProductWidget = Maybe<ShopSubscriptionProductWidget>.Nothing;
        /// <summary>
        /// Passed as a delegate value when each child is created, so a child keeps only the
        /// handlers subscribed at that moment.
        /// </summary>
        public event Action<string> OnPurchase;
        public event Action OnShowMore = () => { };

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void Reset()
        {
            products.ForEach(Destroy);
            ResetVipSubscriptionProduct();
            // Clearing after the destroy loop means the next Display calls start from an empty
            // list.
            products.Clear();
        }

        private void ResetVipSubscriptionProduct()
        {
            vipProductWidget
                .Do(Destroy);

            // Setting Nothing makes the next DisplayVipPassProductOption create a fresh
            // subscription widget instead of adding to the destroyed one.
            vipProductWidget = Maybe<ShopSubscriptionProductWidget>.Nothing;
        }

        public void SetUp(Translator theTranslator)
        {
            translator = theTranslator;
        }

        public void DisplayStandardBundle(string productId, string productName, string price,
            List<ProductItem> productItems, Maybe<Offer> offerType)
        {
            GenerateStandardBundle(productId, productName, price, productItems, offerType).SetActive(true);
        }

        public void DisplaySpecialBundle(string productId, string productName, string price,
            List<ProductItem> productItems, Maybe<Offer> offerType)
        {
            GenerateSpecialBundle(productId, productName, price, productItems, offerType).SetActive(true);
        }

        public void DisplayStandardProduct(string productId, string price, ProductItem productItem,
            Maybe<Offer> offerType)
        {
            GenerateStandardProduct(productId, price, productItem, offerType).SetActive(true);
        }

        public void DisplayVipPassProductOption(string productId, string price,
            SubscriptionDuration duration, bool trialPeriodAvailable)
        {
            // For example, three options in a row create one widget on the first call and add the
            // second and third to it, giving one widget with three items.
            vipProductWidget
                .Do(vipProduct => { vipProduct.AddOption(productId, price, duration, trialPeriodAvailable); })
                .DoWhenAbsent(() =>
                {
                    var productWidget = Instantiate(subscriptionProductPrefab, productsContainer);
                    productWidget.Initialize(OnPurchase, translator);
                    // Also tracked in products, so Reset's general loop destroys it like the other
                    // entries.
                    products.Add(productWidget.gameObject);
                    productWidget.AddOption(productId, price, duration, trialPeriodAvailable);
                    vipProductWidget = productWidget.ToMaybe();
                });
        }

        public void DisplayVipBundle(string productId, string productName, string price,
            List<ProductItem> productItems, Maybe<Offer> maybeOffer)
        {
            GenerateBundle(vipBundlePrefab, productId, productName, price, productItems, maybeOffer).SetActive(true);
        }

        public void DisplayVipProduct(string productId, string price, ProductItem productItem, Maybe<Offer> maybeOffer)
        {
            GenerateProduct(vipProductPrefab, productId, price, productItem, maybeOffer).SetActive(true);
        }

        private GameObject GenerateStandardBundle(string productId, string productName, string price,
            List<ProductItem> productItems, Maybe<Offer> maybeOfferType)
        {
            return GenerateBundle(standardBundlePrefab, productId, productName, price, productItems, maybeOfferType);
        }

        private GameObject GenerateSpecialBundle(string productId, string productName, string price,
            List<ProductItem> productItems, Maybe<Offer> maybeOfferType)
        {
            return GenerateBundle(specialBundlePrefab, productId, productName, price, productItems, maybeOfferType);
        }

        private GameObject GenerateBundle(ShopBundleWidget bundlePrefab, string productId, string productName,
            string price, List<ProductItem> productItems, Maybe<Offer> maybeOfferType)
        {
            // The product name becomes a translation key by prefixing it, so "starter" is looked
            // up as "TID_starter". The translator must already be set by SetUp.
            var bundleProductName = translator.Translate($"TID_{productName}");

            var bundle = Instantiate(bundlePrefab, productsContainer);
            bundle.Show(OnPurchase, productId, bundleProductName, price, productItems, maybeOfferType);
            // Built inactive and returned, leaving the calling Display method to activate the
            // object.
            bundle.gameObject.SetActive(false);
            products.Add(bundle.gameObject);

            return bundle.gameObject;
        }

        private GameObject GenerateStandardProduct(string productId, string price, ProductItem productItem,
            Maybe<Offer> maybeOffer)
        {
            return GenerateProduct(standardProductPrefab, productId, price, productItem, maybeOffer);
        }

        private GameObject GenerateProduct(ShopProductWidget productPrefab, string productId, string price,
            ProductItem productItem, Maybe<Offer> maybeOffer)
        {
            var product = Instantiate(productPrefab, productsContainer);
            // Only the item's Amount reaches the product widget; no other ProductItem data is used
            // here.
            product.Initialize(OnPurchase, productId, price, productItem.Amount, maybeOffer);
            product.gameObject.SetActive(false);
            products.Add(product.gameObject);

            return product.gameObject;
        }
    }
}
