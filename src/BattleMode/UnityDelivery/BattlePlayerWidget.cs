/*
 * Shows one battle participant: a name, an avatar and a chances count, or a waiting placeholder
 * while no profile exists. Setup must supply the translator before Show is called with an absent
 * profile. The chances label plays a scale animation and swaps its text after a short timer, and
 * pending timers are tracked in a disposer cleared on disable.
 */
using System;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.UnityDelivery {
    public class BattlePlayerWidget : MonoBehaviour {
        [SerializeField] private TextMeshProUGUI playerName;
        [SerializeField] private TextMeshProUGUI playerChances;
        [SerializeField] private UserAvatar avatar;
        [SerializeField] private GameObject waitingObject;
        private Translator translator;
        private readonly Disposer subscriptions = Disposer.Create();

        public void Setup(Translator translator) {
            this.translator = translator;
        }

        /// <summary>
        /// The object is activated first so the label animators below can run. An absent profile
        /// means the opponent has not joined yet.
        /// </summary>
        public void Show(Maybe<UserProfile> maybeProfile, int chances) {
            gameObject.SetActive(true);
            maybeProfile
                .Do(profile => SetProfile(profile, chances))
                .DoWhenAbsent(SetAsWaitingOpponent);
        }

        private void SetProfile(UserProfile profile, int chances) {
            waitingObject.SetActive(false);
            playerName.text = profile.DisplayName;
            avatar.Show(profile, false);
            UpdatePlayerChances(playerChances, chances.ToString());
        }

        private void SetAsWaitingOpponent() {
            waitingObject.SetActive(true);
            playerName.text = translator.Translate("TID_waiting");
            avatar.ShowUnassigned(GameMode.BATTLE);
            // A "-" shown in place of a number marks chances as unknown.
            UpdatePlayerChances(playerChances, "-");
        }

        void OnDisable() {
            subscriptions.Dispose();
        }

        /// <summary>
        /// When the label already shows the value, nothing happens, so repeated calls with the same
        /// count do not replay the animation. Otherwise the label's own Animator, which the label
        /// object must carry, gets "PlayScale", and the text changes about 0.08 s later.
        /// </summary>
        private void UpdatePlayerChances(TextMeshProUGUI label, string chances) {
            if (label.text == chances) {
                return;
            }

            label.GetComponent<Animator>().SetTrigger("PlayScale");
            subscriptions.Add(
                Observable.Timer(TimeSpan.FromSeconds(0.0829f))
                    .Subscribe(_ => label.text = chances)
            );
        }

        public void Hide() {
            gameObject.SetActive(false);
        }
    }
}
