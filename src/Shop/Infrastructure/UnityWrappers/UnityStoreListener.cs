/*
 * Each of the four IStoreListener callbacks forwards to one event after wrapping its store
 * arguments, so handlers must be attached before the store calls back.
 */
using System;
using UnityEngine.Purchasing;

namespace Garvotor.Fenix.Shop.Infrastructure.UnityWrappers
{
    /// <summary>
    /// Turns the store's callbacks into events carrying the wrapped types.
    /// </summary>
    public class UnityStoreListener : IStoreListener
    {
        /// <summary>
        /// The three Action events start with an empty handler so they can be raised without a null
        /// check; a callback with no other subscriber is simply dropped.
        /// </summary>
        public event Action<UnityStoreController, IExtensionProvider> OnInitializedEvent = (_, __) => { };
        public event Action<InitializationFailureReason> OnInitializeFailedEvent = _ => { };
        public event Action<UnityProduct, PurchaseFailureReason> OnPurchaseFailedEvent = (_, __) => { };
        /// <summary>
        /// No default handler: a purchase arriving with none attached throws, and with several
        /// handlers attached only the last one's result reaches the store.
        /// </summary>
        public event Func<UnityPurchaseEventArgs, PurchaseProcessingResult> OnProcessPurchase;

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            OnInitializedEvent(new UnityStoreController(controller), extensions);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            OnInitializeFailedEvent(error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            return OnProcessPurchase(new UnityPurchaseEventArgs(e));
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            OnPurchaseFailedEvent(new UnityProduct(product), reason);
        }
    }
}
