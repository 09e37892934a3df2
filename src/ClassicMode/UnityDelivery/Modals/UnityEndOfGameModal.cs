/*
 * Shows the end-of-game popup in one of three variants: win, lose or finished. Each variant plays
 * a sound, sets crowns visibility, turns confetti off, shows the won or lost container and sets up
 * the rematch button. It then calls the shared Show, which fills names, score, title and avatars
 * and opens the popup. Setup must provide the sound player and the translator before any variant
 * is called. Confetti appears only when TriggerConfetti is called after a variant.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Presentation.Modals;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Garvotor.Fenix.Utils;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Translator = Garvotor.Translation.Translator;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Modals {
    public class UnityEndOfGameModal : MonoBehaviour, EndOfGameModal, BackAble {
        [SerializeField] PopupDisplayHandler popupDisplayHandler;
        [SerializeField] TextMeshProUGUI title;
        [SerializeField] TextMeshProUGUI myName;
        [SerializeField] TextMeshProUGUI opponentName;
        [SerializeField] TextMeshProUGUI score;
        [SerializeField] Button closeButton;
        [SerializeField] Button rematchButton;
        [SerializeField] AudioClip gameWonSound;
        [SerializeField] AudioClip gameLostSound;
        [SerializeField] UserAvatar playerAvatar;
        [SerializeField] UserAvatar opponentAvatar;
        [SerializeField] TextMeshProUGUI crowns;
        [SerializeField] GameObject crownsContainer;
        [SerializeField] GameObject youWonContainer;
        [SerializeField] GameObject youLostContainer;
        [SerializeField] GameObject[] confettis;

        public event Action OnClose;
        public event Action OnRematch;
        SoundPlayer soundPlayer;
        Translator translator;

        public void Setup(SoundPlayer soundPlayer, Translator translator) {
            this.soundPlayer = soundPlayer;
            this.translator = translator;
        }

        void Awake() {
            closeButton.onClick.AddListener(() => OnClose());
            // OnRematch is raised first, then the button is disabled so it cannot fire twice.
            // ShowRematchButton enables it again on the next show.
            rematchButton.onClick.AddListener(() => {
                OnRematch();
                rematchButton.interactable = false;
            });
            // The object starts hidden and appears only when Show opens the popup.
            gameObject.SetActive(false);
            popupDisplayHandler.Setup(gameObject);
        }

        public virtual void ShowWin(UserProfile myProfile, OpponentDetails opponent, int myScore, int opponentScore, int crownsReward, bool showCrowns) {
            soundPlayer.Play(gameWonSound);
            // Crowns show only when the caller allows it and the reward is not zero. A reward of 0
            // hides the container even when showCrowns is true.
            crownsContainer.SetActive(showCrowns && crownsReward != 0);
            crowns.text = crownsReward.ToString();
            // Confetti is reset here, so an earlier TriggerConfetti does not carry over into a new
            // result.
            ToggleConfettis(false);
            ShowAnimation(true);
            // A rematch is offered only against an assigned opponent.
            ShowRematchButton(opponent.Assigned);
            Show(myProfile, OpponentName(opponent), myScore, opponentScore, Translate("TID_bingo_you_won"), opponent.Assigned);
        }
        
        public virtual void ShowLose(UserProfile myProfile, OpponentDetails opponent, int myScore, int opponentScore) {
            soundPlayer.Play(gameLostSound);
            crownsContainer.SetActive(false);
            ToggleConfettis(false);
            ShowAnimation(false);
            ShowRematchButton(opponent.Assigned);
            Show(myProfile, OpponentName(opponent), myScore, opponentScore, Translate("TID_you_lost"), opponent.Assigned);
        }

        /// <summary>
        /// Uses the lost sound and the lost container like ShowLose and differs from it only in the
        /// title key.
        /// </summary>
        public virtual void ShowFinished(UserProfile myProfile, OpponentDetails opponent, int myScore, int opponentScore) {
            soundPlayer.Play(gameLostSound);
            crownsContainer.SetActive(false);
            ToggleConfettis(false);
            ShowAnimation(false);
            ShowRematchButton(opponent.Assigned);
            Show(myProfile, OpponentName(opponent), myScore, opponentScore, Translate("TID_game_over"), opponent.Assigned);
        }

        public virtual void Hide() {
            popupDisplayHandler.Close().Subscribe();
        }

        public virtual void TriggerConfetti()
            => ToggleConfettis(true);

        void ToggleConfettis(bool enable) {
            foreach (var confetti in confettis) {
                confetti.SetActive(enable);
            }
        }

        /// <summary>
        /// Titles are shown upper-cased. The random-opponent label built in OpponentName is not
        /// upper-cased, because it calls the translator directly.
        /// </summary>
        string Translate(string key) => translator.Translate(key).ToUpper();

        void ShowAnimation(bool won) {
            youWonContainer.SetActive(won);
            youLostContainer.SetActive(!won);
        }

        /// <summary>
        /// Visibility and interactability both follow the flag, which undoes the disabling done by
        /// an earlier rematch click.
        /// </summary>
        void ShowRematchButton(bool show) {
            rematchButton.gameObject.SetActive(show);
            rematchButton.interactable = show;
        }

        void Show(UserProfile myProfile, UserProfile opponentProfile, int myScore, int opponentScore, string titleText, bool opponentAssigned) {
            myName.text = myProfile.DisplayName;
            opponentName.text = opponentProfile.DisplayName;
            // Produces text such as "3-1", with no spaces.
            score.text = $"{myScore}-{opponentScore}";
            title.text = titleText;
            playerAvatar.Show(myProfile, false);
            // An unassigned opponent gets the placeholder avatar for classic mode in place of a
            // profile picture.
            if (opponentAssigned) {
                opponentAvatar.Show(opponentProfile, true);
            } else {
                opponentAvatar.ShowUnassigned(GameMode.CLASSIC);
            }
            // Subscribing starts the popup's open sequence. Nothing else observes its completion.
            popupDisplayHandler.Open().Subscribe();
        }

        /// <summary>
        /// Returns a whole profile, not just a name. Without an assigned opponent, it builds one
        /// with UserProfile.NotFromFacebook from 0 and the translated random-opponent label, so
        /// Show can use DisplayName either way.
        /// </summary>
        UserProfile OpponentName(OpponentDetails opponent) => opponent.Assigned
            ? opponent.Profile
            : UserProfile.NotFromFacebook(0, translator.Translate("TID_button_random_opponent"));

        public void OnBack() => closeButton.SimulateClick();
    }
}
