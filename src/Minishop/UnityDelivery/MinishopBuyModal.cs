/*
 * Shows a purchase popup for one minishop item. Open fills the icon, amount, translated name,
 * description and price, and stores the callback that the exchange button runs. Close swaps that
 * callback for a no-op and asks the popup handler to close. The back action reaches Close through
 * the close button.
 */
using System;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Minishop.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Utils;
using Garvotor.Translation;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Minishop.UnityDelivery {
    
    public class MinishopBuyModal : MonoBehaviour, BackAble {
        
        [SerializeField] private Button exchangeButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private Image bombIcon;
        [SerializeField] private Image skipIcon;
        [SerializeField] private Image extraTimeIcon;
        [SerializeField] private Image doubleGuessIcon;
        [SerializeField] private TextMeshProUGUI amount;
        [SerializeField] private TextMeshProUGUI itemNameText;
        [SerializeField] private TextMeshProUGUI itemDescriptionText;
        [SerializeField] private TextMeshProUGUI itemValueText;
        [SerializeField] private PopupDisplayHandler popupDisplayHandler;

        private Action onExchangeButtonClicked;
        private Translator translator;

        /// <summary>
        /// Starts hidden and hands its own game object to the popup handler, which Open and Close
        /// then drive.
        /// </summary>
        private void Awake() {
            gameObject.SetActive(false);
            popupDisplayHandler.Setup(gameObject);
        }
        
        /// <summary>
        /// Unity calls Start once, on the first frame the object is active, so the listeners are
        /// added a single time however often the modal opens.
        /// </summary>
        private void Start() {
            exchangeButton.onClick.AddListener(OnExchangeButtonClicked);
            closeButton.onClick.AddListener(Close);
        }

        /// <summary>
        /// Runs whichever callback Open or Close stored last; before either has run the field is
        /// still unset.
        /// </summary>
        private void OnExchangeButtonClicked() {
            onExchangeButtonClicked();
        }
        
        public virtual void Open(MinishopItem item, Action onExchangeButtonClickedCallback, Translator translator) {
            this.translator = translator;
            // The returned stream is subscribed with no handlers, so the open is started but its
            // outcome is not observed.
            popupDisplayHandler.Open(string.Empty).Subscribe();
            TuenOnImage(item.Currency);
            amount.text = $"x{item.Amount}";
            itemNameText.text = GetItemName(item.Currency);
            itemDescriptionText.text = GetItemDescription(item.Currency);
            itemValueText.text = item.Price.ToString();
            onExchangeButtonClicked = onExchangeButtonClickedCallback;
        }

        /// <summary>
        /// Picks the name key for the four power-up currencies and translates it with the
        /// translator stored by Open, so Open must set that field first.
        /// </summary>
        private string GetItemName(Currency itemCurrency) {
            string itemName = string.Empty;
            if (itemCurrency == Currency.Bombs) {
                itemName = "TID_trivia_powerup_01";
            } else if (itemCurrency == Currency.Skips) {
                itemName = "TID_trivia_powerup_04";
            } else if (itemCurrency == Currency.DoubleGuesses) {
                itemName = "TID_trivia_powerup_03";
            } else if (itemCurrency == Currency.ExtraTimes) {
                itemName = "TID_trivia_powerup_02";
            }

            return translator.Translate(itemName);
        }
        
        /// <summary>
        /// Same currency mapping as GetItemName but to the short description keys, two of which
        /// carry a different suffix.
        /// </summary>
        private string GetItemDescription(Currency itemCurrency)
        {
            string itemName = string.Empty;
            if (itemCurrency == Currency.Bombs) {
                itemName = "TID_trivia_powerup_01_txt_sm";
            } else if (itemCurrency == Currency.Skips) {
                itemName = "TID_trivia_powerup_04_txt_sm_fenix";
            } else if (itemCurrency == Currency.DoubleGuesses) {
                itemName = "TID_trivia_powerup_03_txt_sm";
            } else if (itemCurrency == Currency.ExtraTimes) {
                itemName = "TID_trivia_powerup_02_txt_sm_fenix";
            }

            return translator.Translate(itemName);
        }

        /// <summary>
        /// Turns on only the icon matching the currency and turns off the other three, so an icon
        /// from an earlier item never stays visible; a currency outside the four, such as Gold,
        /// hides all of them.
        /// </summary>
        private void TuenOnImage(Currency itemCurrency) {
            bombIcon.gameObject.SetActive(itemCurrency == Currency.Bombs);
            skipIcon.gameObject.SetActive(itemCurrency == Currency.Skips);
            extraTimeIcon.gameObject.SetActive(itemCurrency == Currency.ExtraTimes);
            doubleGuessIcon.gameObject.SetActive(itemCurrency == Currency.DoubleGuesses);
        }
        
        /// <summary>
        /// Clearing the callback first means an exchange click arriving after close does nothing
        /// instead of repeating the last purchase.
        /// </summary>
        public virtual void Close() {
            onExchangeButtonClicked = () => { };
            popupDisplayHandler.Close("close").Subscribe();
        }

        public void OnBack() {
            closeButton.SimulateClick();
        }
    }
}
