/*
 * Runs the battle lobby: its minishop and the play button that starts a battle. The constructor
 * builds the minishop presenter from the widget's minishop, presents it and binds the play button.
 * A click checks lives first. With enough lives it starts a battle under the spinner and reports
 * the new game through OnBattleCreated; without them it opens the out-of-lives screen. Present
 * shows the minishop again and enables the button for a new visit.
 */
using Garvotor.Fenix.Inventory.Presentation;
using Garvotor.Fenix.Minishop.Presentation;

using System;
using Garvotor.Fenix.BattleMode.Core.Actions;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using UniRx;
using OutOfLivesReferral = Garvotor.Fenix.Inventory.Core.Domain.OutOfLivesReferral;

namespace Garvotor.Fenix.BattleMode.Presentation.Widget
{
    public class BattleLobbyWidgetPresenter
    {
        private readonly BattleLobbyWidget widget;
        private readonly Func<IObservable<BattleGame>> startBattle;
        private readonly Func<bool> hasEnoughLives;
        private readonly Disposer subscriptions;
        private MinishopWidgetPresenter minishopPresenter;
        private readonly OutOfLivesPresenter outOfLivesPresenter;
        private readonly Metrics metrics;

        /// <summary>
        /// Raised once for each battle start that succeeds. It is invoked without a null check, so
        /// a handler must be attached before a start can succeed.
        /// </summary>
        public event Action<BattleGame> OnBattleCreated;

        protected BattleLobbyWidgetPresenter()
        {
        }

        public BattleLobbyWidgetPresenter(BattleLobbyWidget widget, 
            StartBattle startBattle, 
            LoaderView spinnerLoader, 
            Disposer parentSubscriptions,
            HasEnoughLives hasEnoughLives,
            OutOfLivesPresenter outOfLivesPresenter,
            MinishopWidgetPresenterFactory minishopPresenterFactory,
            Translator translator,
            Metrics metrics)
        {
            this.metrics = metrics;
            this.widget = widget;
            // Wrapped in a lambda so each click builds a new start call under the spinner instead
            // of reusing one stream.
            this.startBattle = () => startBattle.Execute().ShowLoading(spinnerLoader);
            this.hasEnoughLives = hasEnoughLives.Execute;
            subscriptions = parentSubscriptions;
            this.outOfLivesPresenter = outOfLivesPresenter;

            minishopPresenter = minishopPresenterFactory.Create(widget.GetMinishopWidget());
            minishopPresenter.PresentForBattleMode();
            
            widget.OnPlayButtonClick += OnPlayButtonClick;
        }
        
        public virtual void Present()
        {
            minishopPresenter.PresentForBattleMode();
            widget.EnableButton();
        }

        public virtual void OnPlayButtonClick()
        {
            if (hasEnoughLives())
            {
                // Disabled before starting so repeated taps cannot start several battles; Present
                // or a failed start enables it again.
                widget.DisableButton();
                // A failed start raises no event and changes nothing else in the lobby.
                var subscribe = startBattle().Subscribe(OnBattleCreationSuccessful, _ => widget.EnableButton());
                subscriptions.Add(subscribe);
            }
            else
            {
                // Lives are checked before any request, so with too few lives the button stays
                // enabled and no battle is started.
                outOfLivesPresenter.Present(OutOfLivesReferral.BattleMode);
            }
        }

        private void OnBattleCreationSuccessful(BattleGame battleGame)
        {
            OnBattleCreated(battleGame);
        }
    }
}
