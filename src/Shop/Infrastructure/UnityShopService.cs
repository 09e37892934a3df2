using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Collections;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Shop.Domain;
using Garvotor.Fenix.Shop.Infrastructure.UnityWrappers;
using Garvotor.Fenix.Shop.Services;
using Functional.Maybe;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Garvotor.Fenix.Shop.Infrastructure
{ 
    /// <summary>
    /// Store-backed shop: Initialize fetches the catalogue and starts Unity IAP, and storeListener
    /// then calls back into OnInitialized, ProcessPurchase and the failure handlers below.
    /// Purchases are reported through two settable callbacks, and every store transaction is left
    /// pending until the server or the subscription checker approves it.
    /// </summary>
    public class UnityShopService : ShopService
    {
        private readonly UnityPurchasingInitializer unityPurchasingInitializer;
        private readonly UnityProductsBuilder productsBuilder;
        private readonly ShopGateway shopGateway;
        private readonly UnityStoreListener storeListener;
        private readonly UnitySubscriptionsChecker subscriptionsChecker;
        /// <summary>
        /// Set once OnInitialized has run, so later callers of
        /// GetConfiguredProductsAfterInitialization get the products at once instead of waiting on
        /// onProductsConfigured.
        /// </summary>
        private bool productsInitialized;
        /// <summary>
        /// Keyed by product id; it holds only the products this service can sell, and lookups here
        /// decide whether a purchase or store event is recognised.
        /// </summary>
        private Map<string, ProductDetails> configuredProducts = Map.Empty<string, ProductDetails>();
        private readonly PurchaseAccreditationService purchaseAccreditationService;
        /// <summary>
        /// Both callbacks start as no-ops so that raising them before a caller sets its own does
        /// nothing.
        /// </summary>
        private event Action<Purchase> OnPurchaseProcessed = _ => { };
        private event Action<Maybe<ProductDetails>, string> OnPurchaseError = (_, __) => { };
        /// <summary>
        /// Nothing until OnInitialized supplies the controller; purchases and prices need it and
        /// fall back to an error or a placeholder without it.
        /// </summary>
        private Maybe<UnityStoreController> storeController = Maybe<UnityStoreController>.Nothing;
        private readonly ISubject<Unit> onProductsConfigured = new Subject<Unit>();
    
        public UnityShopService(UnityPurchasingInitializer unityPurchasingInitializer, UnityProductsBuilder productsBuilder,
            UnityStoreListener storeListener, ShopGateway shopGateway, PurchaseAccreditationService purchaseAccreditationService, UnitySubscriptionsChecker subscriptionsChecker)
        {
            this.unityPurchasingInitializer = unityPurchasingInitializer;
            this.productsBuilder = productsBuilder;
            this.storeListener = storeListener;
            this.shopGateway = shopGateway;
            this.purchaseAccreditationService = purchaseAccreditationService;
            this.subscriptionsChecker = subscriptionsChecker;

            // Subscribing here, before Initialize can run, makes sure the store's replies reach
            // this service.
            storeListener.OnInitializedEvent += OnInitialized;
            storeListener.OnInitializeFailedEvent += OnInitializeFailed;
            storeListener.OnPurchaseFailedEvent += OnPurchaseFailed;
            storeListener.OnProcessPurchase += ProcessPurchase;
        }

        /// <summary>
        /// Emits one Unit per catalogue the gateway delivers, after the builder has been filled and
        /// handed to Unity IAP. Completion only means the request was made: the store answers later
        /// through OnInitialized or OnInitializeFailed.
        /// </summary>
        public IObservable<Unit> Initialize()
        {
            return shopGateway.RetrieveProducts()
                .Select(GenerateBuilderWithProducts)
                .Do(builder =>
                {
                    unityPurchasingInitializer.Initialize(storeListener, builder);
                })
                .AsUnitObservable();
        }

        public List<ProductDetails> GetConfiguredProducts()
        {
            return configuredProducts.Values();
        }

        /// <summary>
        /// The subject has no replay, so a caller arriving before initialization receives the list
        /// only when OnInitialized next fires; afterwards the flag short-circuits to an immediate
        /// single value.
        /// </summary>
        public IObservable<List<ProductDetails>> GetConfiguredProductsAfterInitialization()
        {
            if (productsInitialized)
            {
                return Observable.Return(configuredProducts.Values());
            }
            return onProductsConfigured.Select((_) =>
            {
                return configuredProducts.Values();
            });
        }
        
        /// <summary>
        /// Adds every product to the one shared productsBuilder and returns that same instance, so
        /// repeated calls keep adding to it.
        /// </summary>
        private UnityProductsBuilder GenerateBuilderWithProducts(List<ProductDetails> products)
        {
            products.ForEach(AddProductToBuilder);
            return productsBuilder;
        }

        /// <summary>
        /// Consumable is checked first. A product that is neither consumable nor a subscription is
        /// neither registered with the store nor added to configuredProducts, so it later reads as
        /// unavailable.
        /// </summary>
        private void AddProductToBuilder(ProductDetails product)
        {
            if (product.IsConsumable)
            {
                productsBuilder.AddConsumable(product);
                configuredProducts.Put(product.Id, product);
            }
            else if(product.IsSubscription)
            {
                productsBuilder.AddSubscription(product);
                configuredProducts.Put(product.Id, product);
            }
        }

        /// <summary>
        /// These setters replace the previous callback rather than adding to it, so only the latest
        /// caller is notified.
        /// </summary>
        public void SetPurchaseProcessedCallback(Action<Purchase> callback)
        {
            OnPurchaseProcessed = callback;
        }

        public void SetPurchaseErrorCallback(Action<Maybe<ProductDetails>, string> callback)
        {
            OnPurchaseError = callback;
        }
        
        /// <summary>
        /// Unknown id: reports "ProductUnavailable" with Nothing. Known id but no controller yet:
        /// reports "InitiatePurchaseFailed" with the product details. Otherwise the store flow
        /// continues in ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        public void InitiatePurchase(string productId)
        {
            var maybeProductDetails = configuredProducts.Get(productId);
            maybeProductDetails
                .Do(existentProduct =>
                {
                    storeController
                        .Do(controller => controller.InitiatePurchase(productId))
                        .DoWhenAbsent(() =>
                        {
                            OnPurchaseError(maybeProductDetails, "InitiatePurchaseFailed");
                        });
                })
                .DoWhenAbsent(() =>
                {
                    OnPurchaseError(maybeProductDetails, "ProductUnavailable");
                });
        }

        /// <summary>
        /// Completes the store transaction that ProcessPurchase left pending; does nothing while no
        /// controller is present.
        /// </summary>
        private void ConfirmPendingPurchase(UnityProduct product)
        {
            storeController
                .Do(controller => controller.ConfirmPendingPurchase(product));
        }

        /// <summary>
        /// Unlike Initialize, this keeps every retrieved product, whatever its type, and replaces
        /// the whole map before repricing. SelectMany flattens the list, so one Unit is emitted per
        /// product.
        /// </summary>
        public IObservable<Unit> RefreshConfiguredProducts()
        {
            return shopGateway.RetrieveProducts().SelectMany(products =>
            {
                configuredProducts = products.GroupBy(product => product.Id).ToMap();
                SetProductPrices();
                return products;
            }).AsUnitObservable();
        }
        
        private string GetLocalizedPriceFromProductId(string productId)
        {
            // Shows "..." until the store controller exists.
            return storeController.Select(controller => controller.GetLocalizedPriceFromProductId(productId)).OrElse("...");
        }

        /// <summary>
        /// The server decides the outcome. Already applied: only the pending transaction is closed,
        /// with no callback or accreditation, so the purchase is not granted twice. Confirmed:
        /// notify, close the transaction, then accredit. Any other result or a request error goes
        /// to the error callback, and the transaction stays pending.
        /// </summary>
        private void ConfirmConsumablePurchase(Purchase purchase)
        {
            var productDetails = purchase.ProductDetails;
            shopGateway.ConfirmPurchase(productDetails.Id, purchase.Receipt)
                .Subscribe(purchaseAuthorized =>
                    {
                        if (purchaseAuthorized.IsAlreadyApplied())
                        {
                            ConfirmPendingPurchase(purchase.Product);
                        }
                        else if (purchaseAuthorized.IsConfirmed())
                        {
                            OnPurchaseProcessed(purchase);
                            ConfirmPendingPurchase(purchase.Product);
                            purchaseAccreditationService.Accredit(productDetails);
                        }
                        else
                        {
                            OnPurchaseError(productDetails.ToMaybe(), purchaseAuthorized.Result.ToString());
                        }
                    },
                    purchaseError =>
                    {
                        OnPurchaseError(productDetails.ToMaybe(), purchaseError.Message);
                    }
                );
        }
        
        /// <summary>
        /// The validation result arrives asynchronously through the callback built by
        /// OnValidateSubscription.
        /// </summary>
        private void ValidateSubscriptionPurchase(Purchase purchase)
        {
            var productDetails = purchase.ProductDetails;
            subscriptionsChecker.ValidateSubscription(productDetails.Id, purchase.Receipt,
                OnValidateSubscription(purchase));
        }
        
        private Action<bool> OnValidateSubscription(Purchase purchase)
        {
            // A rejected subscription is routed through OnPurchaseFailed with reason Unknown, so
            // the caller sees it as a normal purchase error and the transaction stays pending.
            return (purchaseAuthorized) =>
            {
                if (purchaseAuthorized)
                {
                    OnPurchaseProcessed(purchase);
                    ConfirmPendingPurchase(purchase.Product);
                }
                else
                {
                    OnPurchaseFailed(purchase.Product, PurchaseFailureReason.Unknown);
                }
            };
        }

        /// <summary>
        /// Two passes are needed because an offer's reference product may come later in the map
        /// than the offer's own product. Pass one sets every localized price and collects offers
        /// that name a reference id; pass two copies each referenced product's price into its
        /// offer. Offers whose reference id is not configured keep their old price.
        /// </summary>
        private void SetProductPrices()
        {
            var offers = Map.Empty<Offer, String>();
            configuredProducts.ForEach((productId, productDetails) =>
            {
                productDetails.SetLocalizedPrize(GetLocalizedPriceFromProductId(productId));
                productDetails.Offer.Select(offer =>
                    offer.ReferenceProductId.Do((referenceId) => { offers.Put(offer, referenceId); }));
            });
            offers.ForEach((offer, referenceId) =>
                configuredProducts.Get(referenceId).Do(product => { offer.SetPrice(product.LocalizedPrice); }));
        }

        /// <summary>
        /// Tells each subscription product whether the player held it before and it is now
        /// cancelled or expired, so it can decide again whether a free trial applies.
        /// </summary>
        private void SetVipSubscriptionWasPurchased()
        {
            GetConfiguredProducts().Where((product) => product.IsSubscription)
                .Select((product) => product as SubscriptionDetails)
                .ToList()
                .ForEach((subscriptionDetails) =>
                {
                    subscriptionDetails.RecheckIfHasFreeTrialAvailable(subscriptionsChecker.WasSubscribedButNotAnymore(subscriptionDetails.Id));
                });
        }
        /// <summary>
        /// Nothing when the store reports a product that is not configured here; ProcessPurchase
        /// then ignores it.
        /// </summary>
        private Maybe<Purchase> GenerateMaybePurchase(UnityProduct unityProduct)
        {
            return configuredProducts
                .Get(unityProduct.GetId())
                .Select(productDetails => new Purchase(unityProduct, productDetails));
        }
        
        /// <summary>
        /// Calling this also writes the result into PlayerDetails and may trigger a cancellation
        /// request, through UnitySubscriptionsChecker.IsSubscribed.
        /// </summary>
        public virtual bool IsVip()
        {
            return subscriptionsChecker.IsSubscribed();
        }

        #region IStore
        /// <summary>
        /// Order matters. The controller is stored first so that SetProductPrices can read store
        /// prices. Listeners are notified before the flag is set. The checker's cancel callback
        /// refreshes the catalogue whenever a subscription is cancelled.
        /// </summary>
        public void OnInitialized(UnityStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller.ToMaybe();
            subscriptionsChecker.Initialize(controller, () =>
            {
                RefreshConfiguredProducts().Subscribe();
            });
            SetProductPrices();
            onProductsConfigured.OnNext(Unit.Default);
            productsInitialized = true;
            SetVipSubscriptionWasPurchased();
            Debug.Log("Unity IAP initialized successfully");
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Unity IAP initialized failed");
        }

        /// <summary>
        /// Always returns Pending. The transaction is closed later by ConfirmPendingPurchase once
        /// server confirmation or subscription validation succeeds, and a purchase that is not
        /// configured is never closed here.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(UnityPurchaseEventArgs eventArgs)
        {
            Debug.Log("Unity IAP purchase processed");
            var maybePurchase = GenerateMaybePurchase(eventArgs.GetPurchasedProduct());
            maybePurchase.Do(purchase =>
            {
                if (purchase.Product.IsSubscription())
                {
                    ValidateSubscriptionPurchase(purchase);
                }
                else
                {
                    ConfirmConsumablePurchase(purchase);
                }
            });
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(UnityProduct unityProduct, PurchaseFailureReason failureReason)
        {
            Debug.Log("Unity IAP purchase failed");
            var maybeProductDetails = configuredProducts.Get(unityProduct.GetId());
            OnPurchaseError(maybeProductDetails, failureReason.ToString());
        }
        #endregion;
    }
    
    /// <summary>
    /// Combines a server-validated VIP flag with the store's own view of the player's
    /// subscriptions, and keeps PlayerDetails in line with the result.
    /// </summary>
    public class UnitySubscriptionsChecker
    {
        private readonly ShopGateway shopGateway;
        private readonly SubscriptionsDetailsFactory subscriptionFactory;
        private readonly PlayerDetails playerDetails;
        private readonly Action<bool> doNothing = (_) => { };
        /// <summary>
        /// Starts as the no-op group, which reports subscribed, so before Initialize the answer
        /// rests only on the cached server flag.
        /// </summary>
        private SubscriptionGroup vipSubscriptionDetailsGroup = new NoopSubscriptionGroup();
        private Action onCancelSubscription = () => { };
        /// <summary>
        /// Seeded from PlayerDetails; set by each server validation and cleared when a cancellation
        /// is acknowledged.
        /// </summary>
        private bool subscribedToVipValidated;
        
        /// <summary>
        /// Lets subclasses override the virtual members without dependencies; the gateway, factory
        /// and player details stay null in that case.
        /// </summary>
        protected UnitySubscriptionsChecker() {}

        public UnitySubscriptionsChecker(ShopGateway shopGateway, SubscriptionsDetailsFactory subscriptionsDetailsFactory, PlayerDetails playerDetails)
        {
            this.shopGateway = shopGateway;
            subscriptionFactory = subscriptionsDetailsFactory;
            this.playerDetails = playerDetails;
            subscribedToVipValidated = this.playerDetails.IsVip();
        }

        /// <summary>
        /// Builds the group from the store's subscription products, then either validates the one
        /// product that needs it or cancels the one marked for cancellation; the two are never both
        /// done in one run.
        /// </summary>
        public virtual void Initialize(UnityStoreController controller, Action cancelSubscriptionCallback)
        {
            onCancelSubscription = cancelSubscriptionCallback;
            var subscriptionsDetails = controller.GetProducts()
                .Where(product => product.IsSubscription())
                .Select(subscriptionFactory.Create)
                .ToList();

            vipSubscriptionDetailsGroup = new SubscriptionDetailsGroup(subscriptionsDetails);
            ValidateVipSubscription();
        }

        private void ValidateVipSubscription()
        {
            vipSubscriptionDetailsGroup
                .GetProductThatNeedsValidation()
                .Do((product) =>
                {
                    // doNothing is passed because only the cached flag needs updating here.
                    ValidateSubscription(product.GetId(), product.GetReceipt(), doNothing);
                })
                .DoWhenAbsent(() =>
                {
                    vipSubscriptionDetailsGroup
                        .GetProductForCancellation()
                        .Do(CancelSubscription);
                });
        }

        /// <summary>
        /// The flag is cleared and the callback run only after the gateway replies, so IsSubscribed
        /// stays true until then.
        /// </summary>
        private void CancelSubscription(UnityProduct product)
        {
            shopGateway.CancelSubscription(product.GetId())
                .Subscribe( _ =>
                {
                    subscribedToVipValidated = false;
                    onCancelSubscription();
                });
        }

        public virtual void ValidateSubscription(string productId, string receipt, Action<bool> callback)
        {
            shopGateway.ValidateSubscription(productId, receipt)
                .Subscribe(isValid =>
                {
                    subscribedToVipValidated = isValid;
                    callback(isValid);
                });
        }

        /// <summary>
        /// Both sources must agree. For example, with the server flag true and the store reporting
        /// false, a cancellation is requested, the method returns false and PlayerDetails is set to
        /// non-VIP. With the server flag false it returns false whatever the store says.
        /// </summary>
        public virtual bool IsSubscribed()
        {
            var isSubscribedToVip = vipSubscriptionDetailsGroup.IsSubscribed();
            
            //We've receive that the server says that the user is subscribed and we don't see it
            //So we need to cancel the subscription
            if (subscribedToVipValidated && !isSubscribedToVip)
            {
                vipSubscriptionDetailsGroup
                    .GetProductForCancellation()
                    .Do(CancelSubscription);
            }

            isSubscribedToVip = subscribedToVipValidated && isSubscribedToVip;
            
            playerDetails.SetIsVip(isSubscribedToVip);
            return isSubscribedToVip;
        }
        
        public virtual bool WasSubscribedButNotAnymore(string subscriptionId)
        {
            return vipSubscriptionDetailsGroup.IsCancelledOrExpired(subscriptionId);
        }
    }

    class NoopSubscriptionGroup : SubscriptionGroup
    {
        public bool IsSubscribed()
        {
            return true;
        }

        public Maybe<UnityProduct> GetProductThatNeedsValidation()
        {
            return Maybe<UnityProduct>.Nothing;
        }

        public Maybe<UnityProduct> GetProductForCancellation()
        {
            return Maybe<UnityProduct>.Nothing;
        }

        public bool IsCancelledOrExpired(string productId)
        {
            return false;
        }
    }
}
