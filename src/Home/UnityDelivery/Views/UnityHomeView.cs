/*
 * Unity view for the home screen. It hands its child widgets to presenters, turns button clicks
 * into the OnCreateGame, OnStartStreaksModeGame and OnRankingRequested events, and toggles
 * optional parts of the layout. Awake hides the view and wires the create-game and ranking
 * buttons. Setup must supply the SoundPlayer before any create-game or streaks click, because both
 * play a sound first. SetupButtonsLayout picks and subscribes the live streaks button and
 * SetStreaksAvailability then configures it. Hide disposes that subscription, and Show does not
 * renew it.
 */
using System;
using Garvotor.Fenix.BattleMode.Presentation.Widget;
using Garvotor.Fenix.BattleMode.UnityDelivery;
using Garvotor.Fenix.Home.UnityDelivery.Widgets;
using Garvotor.Fenix.Missions.Presentation.Widget;
using Garvotor.Fenix.Missions.UnityDelivery.Widget;
using Garvotor.Fenix.Progress.Presentation;
using Garvotor.Fenix.Progress.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Home.UnityDelivery.Views
{
    public class UnityHomeView : MonoBehaviour, HomeView
    {
        [SerializeField] private UnityMissionWidget missionWidget;
        [SerializeField] private UnityProgressWidget progressWidget;
        /// <summary>
        /// Alternative progress widget; the two Get methods keep exactly one of progressWidget and
        /// progressWidgetNew active.
        /// </summary>
        [SerializeField] private UnityProgressWidget progressWidgetNew;
        [SerializeField] private UnityBattleButtonWidget battleButtonWidget;
        [SerializeField] private Button createGameButton;
        [SerializeField] private Button rankingButton;
        /// <summary>
        /// Only one of the two streaks buttons is active at a time, as chosen by
        /// SetupButtonsLayout.
        /// </summary>
        [SerializeField] private StreaksButtonWidget nestedStreaksModeButton;
        [SerializeField] private StreaksButtonWidget legacyStreaksModeButton;
        [SerializeField] private AudioClip buttonSound;
        [SerializeField] private GameObject createGameButtonSpotlight;
        [SerializeField] private GameObject progressSpotlight;
        [SerializeField] private GameObject bannerBackground;

        private SoundPlayer soundPlayer;
        /// <summary>
        /// Set by SetupButtonsLayout; SetStreaksAvailability uses it, so it must be called after a
        /// layout has been chosen.
        /// </summary>
        private StreaksButtonWidget currentStreaksButton;
        /// <summary>
        /// Holds the streaks button click subscription; each Hide disposes it.
        /// </summary>
        private Disposer subscriptions = Disposer.Create();

        public event Action OnCreateGame;
        public event Action OnStartStreaksModeGame;
        public event Action OnRankingRequested;

        public void Setup(SoundPlayer soundPlayer)
        {
            this.soundPlayer = soundPlayer;
        }

        private void Awake()
        {
            // The view starts hidden until Show is called.
            Hide();
            createGameButton.onClick.AddListener(OnCreateGameClick);
            rankingButton.onClick.AddListener(OnRankingButtonClick);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            // Ends the streaks click subscription, so streaks clicks stop reaching
            // OnStartStreaksModeGame until SetupButtonsLayout runs again.
            subscriptions.Dispose();
            gameObject.SetActive(false);
        }

        private void OnCreateGameClick()
        {
            soundPlayer.Play(buttonSound);
            OnCreateGame();
        }

        private void OnStreaksButtonClick()
        {
            soundPlayer.Play(buttonSound);
            OnStartStreaksModeGame();
        }

        private void OnRankingButtonClick()
        {
            // Unlike the create-game and streaks buttons, this one plays no click sound.
            OnRankingRequested();
        }

        public MissionWidget GetMissionWidgetView()
        {
            return missionWidget;
        }

        /// <summary>
        /// Activates this widget and deactivates the new variant before returning it;
        /// GetProgressWidgetViewNew does the reverse.
        /// </summary>
        public ProgressWidget GetProgressWidgetView()
        {
            progressWidget.gameObject.SetActive(true);
            progressWidgetNew.gameObject.SetActive(false);
            return progressWidget;
        }

        public ProgressWidget GetProgressWidgetViewNew()
        {
            progressWidget.gameObject.SetActive(false);
            progressWidgetNew.gameObject.SetActive(true);
            return progressWidgetNew;
        }

        public BattleButtonWidget GetBattleButtonWidgetView()
        {
            return battleButtonWidget;
        }

        public void ToggleBannerSpace(bool isActive)
        {
            bannerBackground.SetActive(isActive);
        }

        public void ToggleRankingButton(bool enabled)
        {
            rankingButton.gameObject.SetActive(enabled);
        }

        public Button GetNewGameButton()
        {
            return createGameButton;
        }

        public GameObject GetNewGameButtonSpotlight()
        {
            return createGameButtonSpotlight;
        }

        public GameObject GetProgressSpotlight()
        {
            return progressSpotlight;
        }

        public void SetupButtonsLayout(bool isBattleModeEnabled)
        {
            // Both buttons are switched off first, so changing layouts never leaves the previously
            // chosen one visible.
            nestedStreaksModeButton.gameObject.SetActive(false);
            legacyStreaksModeButton.gameObject.SetActive(false);

            // Example: battle mode on -> nested button; battle mode off -> legacy button.
            currentStreaksButton = isBattleModeEnabled ? nestedStreaksModeButton : legacyStreaksModeButton;
            currentStreaksButton.gameObject.SetActive(true);
            // Forwards each emission of the chosen button's OnClick stream to
            // OnStreaksButtonClick, which plays the sound and raises OnStartStreaksModeGame.
            var disposable = currentStreaksButton.OnClick.Subscribe(_ => { OnStreaksButtonClick(); });

            subscriptions.Add(disposable);
        }

        public void SetStreaksAvailability(bool featureEnabled, string message, string tooltip)
        {
            currentStreaksButton.Show(featureEnabled, message, tooltip);
        }
    }
}
