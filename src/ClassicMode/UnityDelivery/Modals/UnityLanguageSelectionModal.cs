/*
 * Runs the language picker popup. Awake wires the accept and close buttons and each LanguageItem's
 * OnSelected, which raises OnSelect with that item's code, then hides the object.
 * SetSupportedLanguages shows only the items whose code is a key in the given dictionary and sets
 * their display names. SetSelectedLanguage clears every selection and selects one item through a
 * lookup by code that is built on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.ClassicMode.Presentation.Modals;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Animator = UnityEngine.Animator;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Modals {
    public class UnityLanguageSelectionModal : MonoBehaviour, LanguageSelectionModal {
        [SerializeField] PopupDisplayHandler popupDisplayHandler;
        [SerializeField] LanguageItem[] languageItems;
        [SerializeField] Button acceptButton;
        [SerializeField] Button closeButton;
        [SerializeField] ScrollRect scroll;

        public event Action<string> OnSelect;
        public event Action OnClose;
        public event Action OnAccept;

        Map<string, LanguageItem> itemsByCode;

        void Awake() {
            popupDisplayHandler.Setup(gameObject);
            acceptButton.onClick.AddListener(() => OnAccept());
            closeButton.onClick.AddListener(() => OnClose());
            
            foreach (var item in languageItems) {
                // Each handler captures its own item, so OnSelect reports the code of the item
                // that was tapped.
                item.OnSelected += () => OnSelect(item.LanguageCode());
            }

            gameObject.SetActive(false);
        }

        void OnEnable() {
            // A normalized vertical position of 1 is the top of the ScrollRect, so the list starts
            // at the top each time the modal is enabled.
            scroll.verticalNormalizedPosition = 1;
        }

        public virtual void Open() => popupDisplayHandler.Open().Subscribe();

        public virtual void Close() => popupDisplayHandler.Close().Subscribe();

        public virtual void SetSupportedLanguages(Dictionary<string, string> supportedLanguages) {
            foreach (var item in languageItems) {
                // Hidden items are only hidden. They stay in languageItems and in the code lookup,
                // so SetSelectedLanguage can still select one.
                if (supportedLanguages.Keys.Contains(item.LanguageCode())) {
                    item.SetLanguageName(supportedLanguages[item.LanguageCode()]);
                    item.Show();
                } else {
                    item.Hide();
                }
            }
        }

        public virtual void SetSelectedLanguage(string languageCode) {
            foreach (var item in languageItems) {
                // All items are unselected first, so only one stays selected afterwards.
                item.Unselect();
            }
            GetLanguageItem(languageCode).Select();
        }

        LanguageItem GetLanguageItem(string code) {
            // The map is built on the first lookup from every serialized item and then cached,
            // whether or not the item is shown.
            if (itemsByCode == null) {
                itemsByCode = Map.Empty<string, LanguageItem>();
                foreach (var item in languageItems) {
                    itemsByCode.Put(item.LanguageCode(), item);
                }
            }
            return itemsByCode[code];
        }
    }
}
