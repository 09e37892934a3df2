/*
 * Unity view of the games screen that turns sections on and off (mini loading, willy, create-game
 * layout) and hands its serialized layouts and item prefab to the caller. It forwards the create
 * button as OnCreateGame and raises RefreshDashboard when the list is flung past its top or the
 * app regains focus. Setup must run before a create click or an invitation popup, because it
 * supplies soundPlayer and the modal. Awake hooks the button and scroll listeners and then
 * deactivates the object, so it stays hidden until Show.
 */
using System;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Views;
using Garvotor.Fenix.GamesScreen.Presentation;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Home.UnityDelivery.Widgets;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Presentation.CollapsableLayout;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.CollapsableLayout;
using Garvotor.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.GamesScreen.UnityDelivery
{
    public class UnityGamesView : MonoBehaviour, GamesView
    {
        [SerializeField]
        private UnitySocialWidget socialWidget;
        [SerializeField] 
        private GameItemView gameItemViewPrefab;
        [SerializeField]
        private UnityCollapsableLayoutView myTurnLayout;
        [SerializeField]
        private UnityCollapsableLayoutView pendingApprovalLayout;
        [SerializeField]
        private UnityCollapsableLayoutView theirTurnLayout;
        [SerializeField]
        private UnityCollapsableLayoutView finishedLayout;
        [SerializeField]
        private GameObject willy;
        [SerializeField]
        private GameObject createGameLayout;
        [SerializeField]
        private GameObject miniLoading;
        [SerializeField]
        private ScrollRect scrollView;
        [SerializeField]
        private Button createGameButton;
        [SerializeField]
        private AudioClip buttonSound;
        /// <summary>
        /// Top offset that ToggleBannerSpace gives the scroll view when no banner is shown.
        /// </summary>
        [SerializeField]
        private int scrollViewPositionWithoutBanner;

        /// <summary>
        /// Resolved through Get each time an invitation popup is shown.
        /// </summary>
        private LazyInit<MatchInvitationModal> matchInvitationModal;
        private SoundPlayer soundPlayer;
        /// <summary>
        /// Gate for pull-to-refresh. FixedUpdate sets it once the list is at rest, and a refresh
        /// clears it, so one fling raises at most one refresh.
        /// </summary>
        private bool shouldRefresh;

        public UnityGamesView(){}
        
        public event Action RefreshDashboard;
        
        public event Action OnCreateGame;

        public void Setup(
            Translator translator,
            LazyInit<MatchInvitationModal> theMatchInvitationModal,
            SoundPlayer aSoundPlayer
        )
        {
            gameItemViewPrefab.Setup(translator);
            matchInvitationModal = theMatchInvitationModal;
            soundPlayer = aSoundPlayer;
        }
        
        private void Awake()
        {
            createGameButton.onClick.AddListener(OnCreateGameClick);
            scrollView.onValueChanged.AddListener(OnScrollDownGames);
            
            Hide();
        }

        private MatchInvitationModal GetModal()
        {
            return matchInvitationModal.Get();
        }

        public virtual void Show()
        {
            // Clears any spinner left from before, so the screen never opens with it showing.
            HideMiniLoading();
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }   

        public virtual void ShowMiniLoading()
        {
            miniLoading.SetActive(true);
        }
	
        public virtual void HideMiniLoading()
        {
            miniLoading.SetActive(false);
        }

        public virtual void ShowWilly()
        {
            willy.SetActive(true);
        }
	
        public virtual void HideWilly()
        {
            willy.SetActive(false);
        }

        public virtual void ShowCrateGameButton()
        {
            createGameLayout.SetActive(true);
        }
	
        public virtual void HideCrateGameButton()
        {
            createGameLayout.SetActive(false);
        }

        public virtual void ShowGameInvitationPopup(long gameId, string inviterUsername, Action onAccept, Action onReject)
        {
            GetModal().Show(gameId, inviterUsername, onAccept, onReject);
        }

        public virtual void ResetScrollPosition()
        {
            // A normalized vertical position of 1 is the top of a ScrollRect.
            scrollView.verticalNormalizedPosition = 1f;
        }

        private void OnScrollDownGames(Vector2 scrollViewValue)
        {
            // Needs both a position at or past the top (y >= 1) and an upward speed above 800. For
            // example, y 1.02 at 950 with the gate open refreshes and closes the gate, so later
            // calls in the same fling return early.
            bool isFinished = scrollViewValue.y >= 1f && scrollView.velocity.y > 800f;
            if (!shouldRefresh || !isFinished) return;
            RefreshDashboard();
            shouldRefresh = false;
        }

        private void OnCreateGameClick()
        {
            // The click sound plays before listeners handle the create request.
            soundPlayer.Play(buttonSound);
            OnCreateGame();
        }

        private void FixedUpdate()
        {
            if (!shouldRefresh)
            {
                // Reopens only in a physics step where vertical velocity is exactly zero, so only
                // after the scroll has stopped.
                shouldRefresh = scrollView.velocity.y == 0;
            }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            // Only regaining focus refreshes; losing focus does nothing.
            if (hasFocus)
            {
                RefreshDashboard();
            }
        }

        public SocialWidget GetSocialWidgetView()
        {
            return socialWidget;
        }

        public CollapsableLayoutView GetMyTurnLayout()
        {
            return myTurnLayout;
        }

        public CollapsableLayoutView GetPendingApprovalLayout()
        {
            return pendingApprovalLayout;
        }

        public CollapsableLayoutView GetTheirTurnLayout()
        {
            return theirTurnLayout;
        }

        public CollapsableLayoutView GetFinishedLayout()
        {
            return finishedLayout;
        }

        public GameItemView GetGameItemViewPrefab()
        {
            return gameItemViewPrefab;
        }

        /// <summary>
        /// Only false changes layout: it sets the top offset to the serialized value and keeps x.
        /// Passing true leaves the current offset untouched.
        /// </summary>
        public virtual void ToggleBannerSpace(bool isActive)
        {
            RectTransform rect = scrollView.GetComponent<RectTransform>();
            if (!isActive)
            {
                rect.offsetMax = new Vector2(rect.offsetMax.x, scrollViewPositionWithoutBanner);
            }
        }
    }
}
