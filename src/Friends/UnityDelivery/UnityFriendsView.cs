/*
 * Friends screen that forwards edits of its search field as OnFilter and clicks of its clear
 * button as OnSearchClear. It hands its link-account widget, search-results widget and friends
 * scroll view to whatever drives the view. Awake hides the object, and Show and Hide only toggle
 * its active state.
 */
using System;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.Authentication.UnityDelivery.Views;
using Garvotor.Fenix.Friends.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Friends.UnityDelivery
{
    public class UnityFriendsView : MonoBehaviour, FriendsView
    {
        [SerializeField] private TMP_InputField inputField;
        [SerializeField] private Button clearButton;
        [SerializeField] private RecyclerViewScrollFenix friendsScrollFenixView = default;
        [SerializeField] private UnitySearchResultsWidget searchResultsWidget;
        [SerializeField] private UnityLinkAccountWidget linkAccountWidget;
        [SerializeField] private Image charactersImage = default;
        public event Action<string> OnFilter;
        public event Action OnSearchClear;

        private void Awake()
        {
            Hide();
        }

        private void Start()
        {
            // Start runs only after the object is first activated, and Awake deactivates it, so
            // these listeners are wired on the first Show.
            inputField.onValueChanged.AddListener(text => OnFilter(text));
            clearButton.onClick.AddListener(() => OnSearchClear());
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public LinkAccountWidgetView GetLinkWidget()
        {
            return linkAccountWidget;
        }

        public SearchResultsWidget GetSearchResultsWidget()
        {
            return searchResultsWidget;
        }

        public RecyclerViewScrollFenix GetFriendsScrollView()
        {
            return friendsScrollFenixView;
        }

        public void ToggleCharactersImage(bool isActive)
        {
            charactersImage.gameObject.SetActive(isActive);
        }

        public void ClearInput()
        {
            inputField.text = string.Empty;
        }
    }
}
