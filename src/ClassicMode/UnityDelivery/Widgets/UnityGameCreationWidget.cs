/*
 * Unity view for the game-creation screen. It turns button clicks and search typing into events
 * for whoever drives it, and lets that driver show or hide the screen, spawn opponent items, mark
 * the random-opponent choice and set the language label. Search text is polled and debounced
 * before OnFilter fires. The Get methods hand out the play and random buttons and their spotlight
 * objects to outside code.
 */
using System;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.Shared.Core;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets
{
    public class UnityGameCreationWidget : MonoBehaviour, GameCreationWidget
    {
        [SerializeField] private TMP_InputField searchBar;
        [SerializeField] private Button randomOponentButton;
        [SerializeField] private Image randomOponentCheck;
        [SerializeField] private Button createGameButton;
        [SerializeField] private UnityOponentWidgetItem oponentWidgetItemPrefab;
        [SerializeField] private Transform itemContainer;
        [SerializeField] private Button languageButton;
        [SerializeField] private TextMeshProUGUI selectedLanguage;
        [SerializeField] private GameObject createGameButtonSpotlight;
        [SerializeField] private GameObject randomButtonSpotlight;
        private OponentWidgetItem itemSelected;

        public event Action OnCreateGame;
        public event Action<string> OnFilter;
        public event Action OnRandomOponent;
        public event Action OnLanguageSelected;

        /// <summary>
        /// Each listener invokes its event directly, so subscribers have to be attached before the
        /// first click or edit.
        /// </summary>
        void Awake()
        {
            createGameButton.onClick.AddListener(() => OnCreateGame());
            randomOponentButton.onClick.AddListener(SelectRandomOponent);
            languageButton.onClick.AddListener(() => OnLanguageSelected());
            // ObserveEveryValueChanged polls the text each frame, and Throttle waits until it has
            // been unchanged for half a second. Typing 'abc' quickly therefore raises OnFilter
            // once, with 'abc'.
            searchBar.ObserveEveryValueChanged(search => searchBar.text)
                .Throttle(TimeSpan.FromSeconds(0.5))
                .Subscribe(filter => OnFilter(filter));
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Creates fresh instances on every call without reusing earlier ones; zero or a negative
        /// amount returns an empty list.
        /// </summary>
        public List<OponentWidgetItem> InstantiateOponentItems(int amountOfItems)
        {
            var items = new List<OponentWidgetItem>();
            for (var i = 0; i < amountOfItems; i++)
            {
                var item = Instantiate(oponentWidgetItemPrefab);
                // worldPositionStays false keeps the prefab's local layout values under the
                // container instead of preserving its world position.
                item.transform.SetParent(itemContainer, false);
                items.Add(item);
            }

            return items;
        }

        public void SelectRandomOponent()
        {
            // The event fires before the button is scaled up and checked; DeselectRandomOponent
            // restores scale 1 and hides the check.
            OnRandomOponent();
            randomOponentButton.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            randomOponentCheck.gameObject.SetActive(true);
        }

        public void DeselectRandomOponent()
        {
            randomOponentButton.transform.localScale = new Vector3(1f, 1f, 1f);
            randomOponentCheck.gameObject.SetActive(false);
        }

        public virtual void ResetSearchText()
        {
            searchBar.text = string.Empty;
        }

        public void SetLanguageString(string localizedLanguage)
        {
            selectedLanguage.text = localizedLanguage;
        }

        public Button GetPlayButton()
        {
            return createGameButton;
        }

        public GameObject GetPlayButtonSpotlight()
        {
            return createGameButtonSpotlight;
        }

        public GameObject GetRandomButtonSpotlight()
        {
            return randomButtonSpotlight;
        }

        public Button GetRandomButton()
        {
            return randomOponentButton;
        }
    }
}
