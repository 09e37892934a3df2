/*
 * Full-screen shop view that starts hidden on Awake and is shown or hidden by toggling its own
 * object. It creates shop widgets in its container and forwards five stock counts to the stock bar
 * widget.
 */
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Fenix.Utils;
using UnityEngine;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class UnityShopScreenView : MonoBehaviour, ShopScreenView
    {
        [SerializeField]
        private StockBarWidget stockBarWidget;
        [SerializeField]
        private Transform shopContainer;
        [SerializeField]
        private UnityShopWidget shopPrefab;

        private void Awake()
        {
            Hide();
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual ShopWidget GenerateShop()
        {
            return Instantiate(shopPrefab, shopContainer);
        }

        /// <summary>
        /// Each count goes to its own setter on the bar. Nothing is cached here, so every call
        /// rewrites all five labels.
        /// </summary>
        public virtual void UpdateStockBar(int extratimes, int bombs, int skips, int doubleguesses, int gold)
        {
            stockBarWidget.SetExtraTimes(extratimes);
            stockBarWidget.SetBombs(bombs);
            stockBarWidget.SetSkips(skips);
            stockBarWidget.SetDoubleGuesses(doubleguesses);
            stockBarWidget.SetGold(gold);
        }
    }
}
