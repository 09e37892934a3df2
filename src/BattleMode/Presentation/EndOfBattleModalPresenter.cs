/*
 * Shows the end-of-battle modal. Present first runs the finish-battle action behind a spinner
 * loader. It shows the modal with the battle progress only once that call emits, while crown
 * rewards are shown or hidden right away. GetView creates the modal view lazily and wires its
 * close and play-again events to this presenter's events. Hide cancels any pending finish call and
 * hides the view only if it was already created.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.BattleMode.Core.Actions;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.UnityDelivery.EndOfBattle;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Presentation
{
    public class EndOfBattleModalPresenter : Hideable
    {
        private readonly LazyInit<UnityEndOfBattleModal> view;
        private readonly Func<IObservable<Unit>> claimBattle;
        private readonly Translator translator;
        private readonly SoundPlayer soundPlayer;
        private readonly Disposer subscriptions = Disposer.Create();

        /// <summary>
        /// Leaves every field except subscriptions unset, so members that use view, translator or
        /// soundPlayer have nothing to work with on an instance built this way.
        /// </summary>
        protected EndOfBattleModalPresenter()
        {
        }

        public EndOfBattleModalPresenter(LazyInit<UnityEndOfBattleModal> view, FinishBattle finishBattle,
            SpinnerLoaderView loader, Translator translator, SoundPlayer soundPlayer)
        {
            this.view = view;
            this.translator = translator;
            this.soundPlayer = soundPlayer;
            // Wrapping the action in a closure defers it, so no finish call or loader runs until
            // Present invokes it.
            claimBattle = () => finishBattle.Execute().ShowLoading(loader);
        }

        public event Action OnClosePopUp;
        public event Action OnPlayAgain;

        public virtual UnityEndOfBattleModal GetView()
        {
            // The setup action given to view.Get configures sound and translation, then forwards
            // the view's close and play-again events to OnClosePopUp and OnPlayAgain.
            return view.Get(view =>
            {
                view.Setup(soundPlayer, translator);
                view.OnClose += OnClosePopUp.Invoke;
                view.OnPlayAgain += OnPlayAgain.Invoke;
            });
        }

        public virtual void Present(BattleProgress battleProgress, IEnumerable<BattleReward> rewards)
        {
            // The modal is shown from inside the finish call's emission, so it appears only after
            // that call produces a value; the subscription is kept so Hide can cancel it.
            var disposable = claimBattle
                .Invoke()
                .Do(_ => { GetView().Show(battleProgress); })
                .Subscribe();

            subscriptions.Add(disposable);

            ShowOrHideCrownRewards(battleProgress.TeamStatus, rewards);
        }

        private void ShowOrHideCrownRewards(TeamStatus status, IEnumerable<BattleReward> rewards)
        {
            // On a win the amount of the first Crowns reward is shown, so a list holding a Crowns
            // entry of 3 shows 3, and a list with no Crowns entry shows 0; any other status hides
            // the crown area.
            if (status == TeamStatus.WIN)
                rewards.FirstMaybe(byCrownReward())
                    .Do(reward => { GetView().ShowCrownsAsRewards(reward.amount); })
                    .DoWhenAbsent(() => { GetView().ShowCrownsAsRewards(0); });
            else
                GetView().HideCrowns();
        }

        private static Func<BattleReward, bool> byCrownReward()
        {
            return battleReward => battleReward.currency == Currency.Crowns;
        }

        public virtual void Hide()
        {
            subscriptions.Dispose();

            // Checking IsInstantiated keeps Hide from creating the view just to hide it.
            if (view.IsInstantiated())
                GetView().Hide();
        }

        public Type GetViewType()
        {
            return typeof(UnityEndOfBattleModal);
        }
    }
}
