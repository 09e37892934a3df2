/*
 * Runs the classic-mode board screen: the header with both players and the round, both rows of
 * category characters, the roulette and spin button, the crown bar and counter, and opponent
 * selection for a new game. Awake wires the spin, back and resign buttons to the view's events and
 * hides the screen. Show then activates it and redraws it from a UserProfile and a GameState. A
 * caller drives the rest, such as spinning, re-enabling the spin, unlocking characters and filling
 * crowns, and several of these methods return observables for the caller to wait on.
 */
using Commons.Extensions;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Garvotor.Fenix.Utils;
using Garvotor.Translation;
using Garvotor.UnityTranslationClient;
using System;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Views
{
    public class UnityBoardView : MonoBehaviour, BoardView, BackAble
    {

        /// <summary>
        /// Fixed round total shown in the header, so round 7 is displayed as 7/25.
        /// </summary>
        private const int MaxRounds = 25;

        /// <summary>
        /// These events are invoked without a null check, so a listener must subscribe before the
        /// buttons can be clicked.
        /// </summary>
        public event Action OnSpinRequested;
        public event Action OnGoBackRequested;
        public event Action OnResignRequested;

        [SerializeField] private ParameterizedLocalizedTextMeshPro roundNumber = null;
        [SerializeField] private TextMeshProUGUI playerName = null;
        [SerializeField] private ParameterizedLocalizedTextMeshPro opponentName = null;

        [SerializeField] private CharactersWidget myCharacters = null;
        [SerializeField] private CharactersWidget opponentCharacters = null;

        [SerializeField] private Button spinButton = null;
        [SerializeField] private Button backButton = null;
        [SerializeField] private Button resignButton = null;

        [SerializeField] private Roulette roulette = null;
        [SerializeField] private CrownBar crownBar = null;
        [SerializeField] private UserAvatar playerAvatar = null;
        [SerializeField] private UserAvatar opponentAvatar = null;
        [SerializeField] private ParameterizedLocalizedTextMeshPro spinText = null;

        [SerializeField] private CanvasGroup rouletteIcons = null;
        [SerializeField] private float disabledIconsAlpha = 0;
        [SerializeField] private CrownsCounterWidget crownsCounter = null;
        [SerializeField] private UnityGameCreationWidget gameCreationView = null;
        [SerializeField] private Animator animator = null;
        [SerializeField] private Animator crownSlotAnimator = null;

        [SerializeField] private GameObject spinButtonSpotlight = null;
        [SerializeField] private GameObject charactersSpotlight = null;
        [SerializeField] private GameObject crownsBarSpotlight = null;

        public void Setup(SoundPlayer soundPlayer)
        {
            roulette.Setup(soundPlayer);
        }

        /// <summary>
        /// The getters below hand internal buttons and spotlight objects to code outside the view.
        /// The random and play ones come from the game creation widget.
        /// </summary>
        public Button GetSpinButton()
        {
            return spinButton;
        }

        public GameObject GetSpinButtonSpotlight()
        {
            return spinButtonSpotlight;
        }

        public GameObject GetCharactersSpotlight()
        {
            return charactersSpotlight;
        }

        public GameObject GetCrownsBarSpotlight()
        {
            return crownsBarSpotlight;
        }

        public Button GetRandomButton()
        {
            return gameCreationView.GetRandomButton();
        }

        public Button GetPlayButton()
        {
            return gameCreationView.GetPlayButton();
        }

        public GameObject GetRandomButtonSpotlight()
        {
            return gameCreationView.GetRandomButtonSpotlight();
        }

        public GameObject GetPlayButtonSpotlight()
        {
            return gameCreationView.GetPlayButtonSpotlight();
        }

        private void Awake()
        {
            // Disabling the button on click means repeated taps raise OnSpinRequested only once.
            // It stays off until EnableSpin or SetSpinButtonEnabled(true) is called.
            spinButton.onClick.AddListener(() =>
            {
                spinButton.interactable = false;
                OnSpinRequested();
            });
            backButton.onClick.AddListener(() => OnGoBackRequested());
            resignButton.onClick.AddListener(() => OnResignRequested());
            gameObject.SetActive(false);
        }

        public virtual void Show(UserProfile myProfile, GameState gameState, bool canSurrender)
        {
            gameObject.SetActive(true);
            // Turns the animator off in case an earlier TriggerAnimation has not completed; only a
            // new trigger turns it back on.
            DisableAnimator();
            SetBackButtonEnabled(true);
            SetRouletteState(false);
            SetUpHeader(myProfile, gameState);
            // All characters are turned off before the unlocked ones are turned on, so characters
            // lit for an earlier game do not stay lit when the view is reused.
            TurnAllCharactersOff();
            TurnUnlockedCharactersOn(gameState);
            // Resign availability comes only from the caller. SpinRoulette turns it off, and only
            // the next Show can turn it back on.
            SetResignButtonEnabled(canSurrender);
        }

        public virtual void Hide()
        {
            SetRouletteState(false);
            gameObject.SetActive(false);
        }

        public virtual IObservable<Unit> SpinRoulette(RouletteSlot slot)
        {
            // Back and resign are locked while the roulette spins. Back returns through
            // ShowGameCreation, Show or SetBackButtonEnabled.
            SetBackButtonEnabled(false);
            SetResignButtonEnabled(false);
            return roulette.SpinUntil(slot);
        }

        public virtual IObservable<Unit> ShowGameCreation()
        {
            gameObject.SetActive(true);
            SetBackButtonEnabled(true);
            SetRouletteState(false);
            // Unlike Show, this does not redraw the header or the characters; it only plays the
            // opponent popup animation.
            return AnimateOponentSelector();
        }

        public virtual void UnlockCharacter(Category category)
        {
            // Only the player's own row can be unlocked here, and the matching character plays its
            // unlock effect.
            myCharacters.Get(category).Unlock();
        }

        public virtual void EnableSpin()
        {
            SetRouletteState(true);
        }

        private void SetRouletteState(bool canSpin)
        {
            SetSpinButtonEnabled(canSpin);
            // The localized spin label gets the named value active, set to spin or waiting, so its
            // text follows the same flag as the button and the icon alpha.
            spinText.RefreshWith(MixedParamsBuilder.NewInstance().SetNamedValue("active", canSpin ? "spin" : "waiting").Build());
            rouletteIcons.alpha = canSpin ? 1 : disabledIconsAlpha;
        }

        public virtual void SetSpinButtonEnabled(bool value)
        {
            spinButton.interactable = value;
        }

        public virtual IObservable<Unit> SetCrownCharge(int charge)
        {
            // Forwards the charge unchanged. See CrownBar for the range of charges it accepts.
            return crownBar.SetFill(charge);
        }

        public virtual void SetCrowns(int crownStatusCurrent, int crownStatusLimit, int currentLevel)
        {
            crownsCounter.Set(crownStatusCurrent, crownStatusLimit, currentLevel);
        }

        public virtual void HideCrowns()
        {
            crownsCounter.Hide();
        }

        public virtual IObservable<Unit> ShowCrownsCounterAnimation()
        {
            return crownsCounter.ShowFx();
        }

        public virtual void PlayCrownSlotAnimation()
        {
            crownSlotAnimator.SetTrigger("crownSlotAnimation");
        }

        public virtual GameCreationWidget GetGameCreationWidget()
        {
            return gameCreationView;
        }

        private IObservable<Unit> AnimateOponentSelector()
        {
            return TriggerAnimation(1f, "showOponentPopup");
        }

        public virtual IObservable<Unit> PlayInitialAnimation()
        {
            return TriggerAnimation(1f, "panOponentPopup");
        }

        private void TurnUnlockedCharactersOn(GameState gameState)
        {
            // These local names hide the fields, so this.myCharacters is needed below to reach the
            // widget rather than the game's category list.
            var myCharacters = gameState.MyCharacters;
            var oppCharacters = gameState.OpponentCharacters;
            foreach (Category category in myCharacters)
            {
                this.myCharacters.Get(category).TurnOn();
            }
            foreach (Category category in oppCharacters)
            {
                opponentCharacters.Get(category).TurnOn();
            }
        }

        private void TurnAllCharactersOff()
        {
            myCharacters.AllCharacters.Concat(opponentCharacters.AllCharacters).ForEach(character => character.TurnOff());
        }

        private void SetUpHeader(UserProfile myProfile, GameState gameState)
        {
            SetUpPlayer(myProfile);
            SetUpOponent(gameState.OpponentDetails);
            SetUpRound(gameState.Round);
        }

        private void SetUpRound(int round)
        {
            roundNumber.RefreshByPosition(round + "/" + MaxRounds);
        }

        private void SetUpOponent(OpponentDetails opponentDetails)
        {
            var opponent = opponentDetails.Profile;
            // An assigned opponent's display name is shown through the show_value key. Otherwise
            // the random-opponent key is used with an empty value, and the avatar shows the
            // classic unassigned placeholder.
            opponentName.RefreshWith(MixedParamsBuilder.NewInstance().SetNamedValue("assigned", opponentDetails.Assigned ? "show_value" : "button_random_opponent").SetNamedValue("value", opponentDetails.Assigned ? opponent.DisplayName : string.Empty).Build());
            if (opponentDetails.Assigned)
            {
                opponentAvatar.Show(opponent, true);
            }
            else
            {
                opponentAvatar.ShowUnassigned(GameMode.CLASSIC);
            }
        }

        private void SetUpPlayer(UserProfile myProfile)
        {
            playerName.text = myProfile.DisplayName;
            playerAvatar.Show(myProfile, false);
        }

        private IObservable<Unit> TriggerAnimation(float timeToConsiderComplete, string triggerName)
        {
            // Enables the animator, fires the trigger with 1 as the completion time, and disables
            // the animator again when the returned observable completes.
            animator.enabled = true;
            return animator.SetTriggerAndWaitCompletition(triggerName, timeToConsiderComplete).DoOnCompleted(DisableAnimator);
        }

        private void DisableAnimator()
        {
            animator.enabled = false;
        }

        public virtual void SetBackButtonEnabled(bool enable)
        {
            backButton.interactable = enable;
        }

        private void SetResignButtonEnabled(bool enable)
        {
            resignButton.interactable = enable;
        }

        /// <summary>
        /// BackAble's back handling goes through the back button, so the same listener raises
        /// OnGoBackRequested.
        /// </summary>
        public void OnBack()
        {
            backButton.SimulateClick();
        }
    }
}
