/*
 * Main battle-mode screen. It drives one Animator through the lobby, idle and battle-start states,
 * fills four player slots from a BattleProgress, and shows translated flying messages and phrases.
 * It also hands out its child content, lobby and timer widgets. The close and rules buttons are
 * forwarded as the OnClose and OnRules events, and OnBack reuses the close button. The screen
 * starts inactive: ShowLobby and ShowIdle reactivate it, and Hide disposes held subscriptions and
 * deactivates it. Setup must run before ShowPlayersInfo or any message method, because both rely
 * on the translator it stores.
 */
using System;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Presentation;
using Garvotor.Fenix.BattleMode.Presentation.Widget;
using Garvotor.Fenix.BattleMode.UnityDelivery.BattleContent;
using Garvotor.Fenix.BattleMode.UnityDelivery.Widget;
using Garvotor.Fenix.UnityDelivery.Widgets;
using Garvotor.Fenix.Utils;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Garvotor.Fenix.BattleMode.UnityDelivery
{
    public class UnityBattleModeView : MonoBehaviour, BattleModeView, BackAble
    {
        /// <summary>
        /// The slots are fixed by ShowPlayersInfo: player1 is the local player, player3 the first
        /// opponent, player2 the partner and player4 the second opponent.
        /// </summary>
        [SerializeField] private BattlePlayerWidget player1;
        [SerializeField] private BattlePlayerWidget player2;
        [SerializeField] private BattlePlayerWidget player3;
        [SerializeField] private BattlePlayerWidget player4;
        [SerializeField] private Button closeButton;
        [SerializeField] private Button rulesButton;
        [SerializeField] private Animator mainAnimator;

        [SerializeField] private UnityBattleContentWidget unityBattleContentWidget;
        [SerializeField] private UnityLobbyWidget unityLobbyWidget;
        [SerializeField] private UnityBattleTimerWidget unityBattleTimerWidget;
        [SerializeField] private FlyingMessage flyingMessage;
        [SerializeField] private FlyingPhrases flyingPhrases;
        private Translator translator;

        /// <summary>
        /// Both events start with an empty handler, so the button listeners can raise them without
        /// a null check even when nobody has subscribed.
        /// </summary>
        public event Action OnClose = () => { };
        public event Action OnRules = () => { };

        private readonly Disposer subscriptions = Disposer.Create();

        private void Awake()
        {
            closeButton.onClick.AddListener(() => OnClose());
            rulesButton.onClick.AddListener(() => OnRules());
            // The object is deactivated only after the listeners are wired, so the screen stays
            // hidden until ShowLobby or ShowIdle while the listeners stay registered.
            gameObject.SetActive(false);
        }

        public virtual void Setup(Translator translator)
        {
            this.translator = translator;
            player1.Setup(translator);
            player2.Setup(translator);
            player3.Setup(translator);
            player4.Setup(translator);
        }

        public virtual IObservable<Unit> ShowLobby()
        {
            gameObject.SetActive(true);
            mainAnimator.SetTrigger("ShowLobby");
            // The result emits a single Unit on the first state update whose normalizedTime is at
            // least 1, meaning a state has played through once. It uses the first
            // ObservableStateMachineTrigger behaviour on the animator, and First then completes
            // the stream.
            return mainAnimator.GetBehaviour<ObservableStateMachineTrigger>().OnStateUpdateAsObservable().First(info => info.StateInfo.normalizedTime >= 1).AsUnitObservable();
        }

        public virtual void ShowIdle()
        {
            gameObject.SetActive(true);
            mainAnimator.SetTrigger("BattleIdle");
        }

        public virtual IObservable<Unit> ShowBattleStart()
        {
            mainAnimator.SetTrigger("StartBattle");
            // Unlike ShowLobby this does not activate the object, and it emits every time the
            // BattleModeScreenBattle state exits rather than once. A caller that wants one
            // notification has to limit the stream itself.
            return mainAnimator.GetBehaviour<ObservableStateMachineTrigger>().OnStateExitAsObservable().Where(info => info.StateInfo.IsName("BattleModeScreenBattle")).AsUnitObservable();
        }

        public virtual void ShowPhrase(string phrase)
        {
            flyingPhrases.Show(phrase);
        }

        public virtual void Hide()
        {
            // Held subscriptions are released before the object is deactivated.
            subscriptions.Dispose();
            gameObject.SetActive(false);
        }

        public virtual void ShowPlayersInfo(BattleProgress battleProgress)
        {
            // The result of GetPlayer is wrapped with ToMaybe before it is passed on, while the
            // other getters are passed as they return.
            player1.Show(battleProgress.GetPlayer().ToMaybe(), battleProgress.GetCurrentPlayerChances());
            player3.Show(battleProgress.GetFirstOpponent(), battleProgress.GetFirstOpponentChances());
            // With a two-player team all four slots are filled. Otherwise the partner and
            // second-opponent slots are hidden, so a one-on-one battle shows only player1 and
            // player3.
            if (battleProgress.HasATeamWithTwoPlayers())
            {
                player2.Show(battleProgress.GetPartner(), battleProgress.GetPartnerChances());
                player4.Show(battleProgress.GetSecondOpponent(), battleProgress.GetSecondOpponentChances());
            }
            else
            {
                player2.Hide();
                player4.Hide();
            }
        }

        public void ShowNoMoreChancesMessage()
        {
            flyingMessage.Show(translator.Translate("TID_no_more_tries"));
        }

        public void ShowTimeUpMessage()
        {
            flyingMessage.Show(translator.Translate("TID_stack_lost_title"));
        }

        public void ShowGameFinishedMessage()
        {
            flyingMessage.Show(translator.Translate("TID_finished_game"));
        }

        public virtual UnityBattleContentWidget GetBattleContentWidget()
        {
            return unityBattleContentWidget;
        }

        public BattleLobbyWidget GetLobbyWidget()
        {
            return unityLobbyWidget;
        }

        public virtual BattleTimerWidget GetTimerWidget()
        {
            return unityBattleTimerWidget;
        }

        public void OnBack()
        {
            // Back navigation goes through the close button's click, so it takes the same path as
            // a tap and ends in OnClose.
            closeButton.SimulateClick();
        }
    }
}
