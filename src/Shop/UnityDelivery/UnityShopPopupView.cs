/*
 * Popup wrapper around the shop. Awake hooks the close button, hands the object to the display
 * handler and starts hidden. Show picks one of two titles and asks the handler to open, and Hide
 * asks it to close. Pressing close or back only emits on OnClose, leaving the hiding to whoever
 * subscribes. GenerateShop places a new shop widget in the popup's container.
 */
using System;
using System.Linq;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Fenix.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class UnityShopPopupView : MonoBehaviour, ShopPopupView, BackAble
    {
        [SerializeField]
        private Transform shopContainer;
        [SerializeField]
        private UnityShopWidget shopPrefab;
        [SerializeField]
        private GameObject notEnoughGoldTitle;
        [SerializeField]
        private GameObject shopTitle;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private PopupDisplayHandler displayHandler;

        /// <summary>
        /// Emits once per close click, including clicks simulated by OnBack.
        /// </summary>
        public ISubject<Unit> OnClose = new Subject<Unit>();

        private void Awake()
        {
            closeButton.onClick.AddListener(OnCloseButtonClick);
            displayHandler.Setup(gameObject);
            gameObject.SetActive(false);
        }

        private void OnCloseButtonClick()
        {
            OnClose.OnNext(Unit.Default);
        }

        private void Update()
        {
            // Runs every frame, so particle renderers added later, such as those inside a
            // generated shop, also get the popup effects layer.
            OverrideEffectsSortingLayer("PopupsEffects");
        }

        public virtual void Show(bool showNotEnoughGoldTitle = true)
        {
            // The two titles are mutually exclusive. The default true shows the not-enough-gold
            // title, and false shows the plain shop title.
            notEnoughGoldTitle.SetActive(showNotEnoughGoldTitle);
            shopTitle.SetActive(!showNotEnoughGoldTitle);
            // Subscribed with no handlers, so the completion or error of the open sequence is not
            // observed here.
            displayHandler.Open(string.Empty).Subscribe();
        }

        public virtual void Hide()
        {
            displayHandler.Close("close").Subscribe();
        }

        public virtual ShopWidget GenerateShop()
        {
            var shop = Instantiate(shopPrefab, shopContainer);
            
            return shop;
        }

        private void OverrideEffectsSortingLayer(string effectsSortingLayerName)
        {
            var particleSystemRenderers = gameObject.GetComponentsInChildren<ParticleSystemRenderer>().ToList();
            particleSystemRenderers.ForEach(
                (particleSystemRenderer) => { particleSystemRenderer.sortingLayerName = effectsSortingLayerName; });
        }

        public void OnBack()
        {
            closeButton.SimulateClick();
        }
    }
}
