/*
 * Renders the shop's purchasable products into a ShopWidget and drives the purchase flow around
 * it. Present records the location and subscription flag, clears and shows the widget, loads
 * products from ShopService and registers the purchase callbacks. Products are split into
 * subscriptions and consumables, and the add steps run in this order: VIP pass subscriptions,
 * special bundles, bundles, then single products. A purchase starts the loader. Success logs
 * metrics, refreshes the configured products, stops the loader and shows a confirmation that
 * re-renders the list. Failure logs metrics, stops the loader and shows an error unless the user
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shop.Domain;
using Garvotor.Fenix.Shop.Infrastructure;
using Garvotor.Fenix.Shop.Presentation.Modal;
using Garvotor.Fenix.Shop.Services;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Shop.Presentation
{
    public class ShopWidgetPresenter : Hideable
    {
        private readonly ShopWidget shopWidget;
        private readonly ShopService shopService;
        private readonly PurchaseModal purchaseModal;
        /// <summary>
        /// Collects the subscriptions made in RefreshConfiguredProducts so that Hide can dispose
        /// them.
        /// </summary>
        private readonly Disposer disposer = Disposer.Create();
        private readonly FeatureChecker featureChecker;
        private readonly LoaderView loaderView;
        private readonly Metrics metrics;
        /// <summary>
        /// Set by Present and reported with every purchase metric, whether the purchase succeeded
        /// or failed.
        /// </summary>
        private ShopLocation presentedLocation;

        /// <summary>
        /// Bound to the checker's Check method rather than holding a result, so VIP status is read
        /// again each time the list is built.
        /// </summary>
        private Func<bool> isSubscribedToVip;
        /// <summary>
        /// Kept from Present so that RefreshView, run after a purchase, rebuilds the list with the
        /// same subscription choice.
        /// </summary>
        private bool shoudShowSubscriptions;

        /// <summary>
        /// Leaves every field null and can be called only by subclasses. Any inherited member that
        /// uses a dependency would throw NullReferenceException on an instance built this way.
        /// </summary>
        protected ShopWidgetPresenter()
        {
        }

        public ShopWidgetPresenter(ShopWidget shopWidget, ShopService shopService, Translator translator,
            LoaderView loaderView, PurchaseModal purchaseModal, VipPassSubscriptionChecker vipPassSubscriptionChecker,
            FeatureChecker featureChecker, Metrics theMetrics)
        {
            this.shopWidget = shopWidget;
            this.shopService = shopService;
            this.loaderView = loaderView;
            this.purchaseModal = purchaseModal;
            this.featureChecker = featureChecker;
            metrics = theMetrics;
            isSubscribedToVip = vipPassSubscriptionChecker.Check;
            // These handlers are attached here and not removed by Hide, so they stay attached
            // across Present/Hide cycles for this widget.
            shopWidget.OnPurchase += OnPurchase;
            shopWidget.OnShowMore += OnShowMore;
            shopWidget.SetUp(translator);
        }

        /// <summary>
        /// Show runs before Reset, and Reset runs before the fetch, so rows from an earlier
        /// presentation are cleared before new ones are added. Products arrive through an
        /// observable, so the rows may be added after this method returns.
        /// </summary>
        public virtual void Present(ShopLocation location, bool showSubscriptions)
        {
            shoudShowSubscriptions = showSubscriptions;
            presentedLocation = location;
            shopWidget.Show();
            shopWidget.Reset();
            RefreshProducts();
            shopService.SetPurchaseProcessedCallback(OnPurchaseProcessed);
            shopService.SetPurchaseErrorCallback(OnPurchaseError);
        }

        /// <summary>
        /// The consumables are filtered once and shared by the three add steps. Subscriptions are
        /// added only when the flag is true, for example false when Present was called with
        /// showSubscriptions = false.
        /// </summary>
        private void AddProducts(List<ProductDetails> productDetails, bool showSubscriptions)
        {
            if (showSubscriptions)
            {
                AddSubscriptions(productDetails);
            }

            var consumablesDetails = GetConsumablesDetails(productDetails);

            AddSpecialBundles(consumablesDetails);

            AddBundles(consumablesDetails);

            AddProducts(consumablesDetails);
        }

        /// <summary>
        /// VIP pass options need both the feature enabled and no active VIP subscription. Both
        /// values are computed before the test, so the subscription check runs even when the
        /// feature is off.
        /// </summary>
        private void AddSubscriptions(List<ProductDetails> productDetails)
        {
            var vipWeeklyAvailable = featureChecker.AreVipSubscriptionsEnabled();
            var notSubscribedToVip = !isSubscribedToVip();

            if (vipWeeklyAvailable && notSubscribedToVip)
            {
                AddVipPassSubscriptions(GetSubscriptionsDetails(productDetails));
            }
        }

        private List<SubscriptionDetails> GetSubscriptionsDetails(List<ProductDetails> productDetails)
        {
            // The explicit cast relies on IsSubscription matching the runtime type. A product
            // flagged as a subscription that is not a SubscriptionDetails throws
            // InvalidCastException.
            var subscriptionsDetails = productDetails
                .Where(product => product.IsSubscription && product.Purchasable)
                .Select(product => (SubscriptionDetails) product).ToList();
            return subscriptionsDetails;
        }

        private List<ConsumableDetails> GetConsumablesDetails(List<ProductDetails> productDetails)
        {
            // Non-purchasable items are dropped here. As with subscriptions, the cast throws if
            // IsConsumable is true on an object that is not a ConsumableDetails.
            var consumablesDetails = productDetails
                .Where(product => product.IsConsumable && product.Purchasable)
                .Select(product => (ConsumableDetails) product).ToList();
            return consumablesDetails;
        }

        private void AddVipPassSubscriptions(List<SubscriptionDetails> productsDetails)
        {
            var subscriptionPassSubscriptions = productsDetails.Where(product => product.IsVipPassSubscription).ToList();
            if (!subscriptionPassSubscriptions.Any())
            {
                return;
            }

            subscriptionPassSubscriptions.ForEach(DisplayVipSubscriptionOption);
        }

        private void AddSpecialBundles(List<ConsumableDetails> productsDetails)
        {
            var specialBundles = productsDetails.Where(product => product.IsSpecialBundle).ToList();
            if (!specialBundles.Any())
            {
                return;
            }

            specialBundles.ForEach(DisplaySpecialBundle);
        }

        private void AddBundles(IEnumerable<ConsumableDetails> productsDetails)
        {
            // A product carrying both flags is collected once, and DisplayBundle then treats it as
            // standard because that test comes first.
            List<ConsumableDetails> bundles = productsDetails.Where(product =>
                product.IsStandardBundle ||
                product.IsVipBundle).ToList();

            if (!bundles.Any())
            {
                return;
            }

            bundles.ForEach(DisplayBundle);
        }

        private void DisplayBundle(ConsumableDetails product)
        {
            if (product.IsStandardBundle)
            {
                DisplayStandardBundle(product);
            } else if (product.IsVipBundle)
            {
                DisplayVipBundle(product);
            }
        }

        private void AddProducts(IEnumerable<ConsumableDetails> productsDetails)
        {
            // Uses the same rule as AddBundles: a product flagged both standard and VIP is shown
            // once, as a standard product.
            List<ConsumableDetails> bundles = productsDetails.Where(product =>
                product.IsStandardProduct ||
                product.IsVipProduct).ToList();

            if (!bundles.Any())
            {
                return;
            }

            bundles.ForEach(DisplayProduct);
        }

        private void DisplayProduct(ConsumableDetails product)
        {
            if (product.IsStandardProduct)
            {
                DisplayStandardProduct(product);
            }
            else if (product.IsVipProduct)
            {
                DisplayVipProduct(product);
            }
        }

        private void DisplayStandardBundle(ConsumableDetails product)
        {
            // Offer is a Maybe, so the filter runs only when an offer is present.
            var offer = product.Offer.Select(ToggleOfferForNonVipProductsWhenSubscribedToVip);
            shopWidget.DisplayStandardBundle(product.Id, product.Name, product.LocalizedPrice,
                product.Items.ToList(), offer);
        }

        private void DisplayStandardProduct(ConsumableDetails product)
        {
            var offer = product.Offer.Select(ToggleOfferForNonVipProductsWhenSubscribedToVip);
            // Only the first item is shown for a single product, and First throws if Items is
            // empty.
            shopWidget.DisplayStandardProduct(product.Id, product.LocalizedPrice, product.Items.First(), offer);
        }

        /// <summary>
        /// Returns every offer unchanged while VIP subscriptions are enabled. When the feature is
        /// off, VIP-type offers become null and others pass. Example: with the feature off, a Sale
        /// offer is kept and a VipExtraGold offer is dropped.
        /// </summary>
        private Offer ToggleOfferForNonVipProductsWhenSubscribedToVip(Offer offer)
        {
            if (featureChecker.AreVipSubscriptionsEnabled())
            {
                return offer;
            }

            if (offer.Type == OfferType.VipPrice || offer.Type == OfferType.VipExtraPowerUps ||
                offer.Type == OfferType.VipExtraGold)
            {
                return null;
            }

            return offer;
        }

        private void DisplaySpecialBundle(ConsumableDetails product)
        {
            var offer = product.Offer.Select(ToggleOfferForNonVipProductsWhenSubscribedToVip);
            shopWidget.DisplaySpecialBundle(product.Id, product.Name, product.LocalizedPrice,
                product.Items.ToList(),
                offer);
        }

        private void DisplayVipProduct(ConsumableDetails product)
        {
            // VIP rows take their offer as is, without the VIP-offer filter that the standard and
            // special rows use.
            shopWidget.DisplayVipProduct(product.Id, product.LocalizedPrice, product.Items.First(), product.Offer);
        }

        private void DisplayVipBundle(ConsumableDetails product)
        {
            shopWidget.DisplayVipBundle(product.Id, product.Name, product.LocalizedPrice, product.Items.ToList(),
                product.Offer);
        }

        private void DisplayVipSubscriptionOption(SubscriptionDetails product)
        {
            shopWidget.DisplayVipPassProductOption(product.Id, product.LocalizedPrice, product.Duration,
                product.FreeTrialAvailable);
        }

        /// <summary>
        /// Public because it is the widget's OnPurchase handler. The loader stays up until
        /// OnPurchaseError or the refresh in RefreshConfiguredProducts stops it.
        /// </summary>
        public void OnPurchase(string productId)
        {
            shopService.InitiatePurchase(productId);
            loaderView.Begin();
        }

        private void StopLoader()
        {
            loaderView.End();
        }

        private void RefreshConfiguredProducts()
        {
            // The loader is stopped only when the refresh emits, so the confirmation appears only
            // after the product data has been reloaded. Its closing action calls RefreshView.
            IDisposable disposable = shopService.RefreshConfiguredProducts().Subscribe(_ =>
            {
                StopLoader();
                purchaseModal.ShowPurchaseConfirmed(RefreshView);
            });

            disposer.Add(disposable);
        }

        private void RefreshView()
        {
            // Reset comes first because RefreshProducts only adds rows.
            shopWidget.Reset();
            RefreshProducts();
        }

        private void RefreshProducts()
        {
            // This subscription is not stored in the disposer. The flag is read when the products
            // arrive, not when this method is called.
            shopService.GetConfiguredProductsAfterInitialization().Subscribe(
                products => { AddProducts(products, shoudShowSubscriptions); });
        }

        public void OnPurchaseProcessed(Purchase purchase)
        {
            var product = purchase.ProductDetails;
            // Logged as a success (true) with an empty message. The revenue event counts one unit
            // at the product's reference price.
            metrics.ShopPurchaseProduct(product.Id, product.Skin, product.IsFeatured, presentedLocation, true,
                string.Empty);
            var storeIdentifier = product.StoreIdentifier;
            metrics.LogRevenueEvent(storeIdentifier, 1, product.ReferencePrice);
            RefreshConfiguredProducts();
        }

        public void OnPurchaseError(Maybe<ProductDetails> productDetails, string message)
        {
            // Metrics are logged only when the failed product is known. The loader is stopped for
            // every error.
            productDetails.Do(product => metrics.ShopPurchaseProduct(product.Id, product.Skin, product.IsFeatured,
                presentedLocation, false, message));
            StopLoader();
            // Cancellation is detected by comparing the message to the name of Unity IAP's
            // UserCancelled reason. That case skips the error modal.
            if (UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled.ToString().Equals(message))
            {
                return;
            }

            purchaseModal.ShowPurchaseError(message);
        }

        private void OnShowMore()
        {
            metrics.ShopShowMoreButtonPressed();
        }

        public virtual void Hide()
        {
            shopWidget.Hide();
            // Disposes the pending post-purchase refresh subscriptions, so a confirmation not yet
            // shown will not open after hiding.
            disposer.Dispose();
        }

        public Type GetViewType()
        {
            return typeof(ShopWidget);
        }
    }
}
