/*
 * Drives the home-screen battle button from the current battle. The constructor wires the widget's
 * click to OnClick and sets the widget up, so building the presenter already has effects. Present
 * hides the button when battle mode is off; otherwise it refreshes the battle and shows its state
 * and, for an active game, the seconds left. A click hides the banner, refreshes again under the
 * loader, then resumes the found game or opens the lobby. Every subscription goes into the
 * caller's Disposer, so each Present or click adds one that lives until the caller disposes it.
 */
using Garvotor.Fenix.Inventory.Presentation;
using Garvotor.Fenix.Minishop.Presentation;

using System;
using Garvotor.Fenix.BattleMode.Core.Actions;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.Presentation.Widget
{
    public class BattleButtonWidgetPresenter
    {
        private readonly BattleButtonWidget battleButtonWidget;
        private readonly FeatureChecker featureChecker;
        private readonly LoaderView willyLoader;
        /// <summary>
        /// Stored as the action's Execute method, so each call starts a fresh refresh; a Maybe with
        /// no value means there is no battle.
        /// </summary>
        private readonly Func<IObservable<Maybe<BattleGame>>> refreshBattle;
        private readonly Disposer subscriptions;
        private readonly BattleButtonWidgetNavigator navigator;
        private readonly BannerService bannerService;
        private readonly Metrics metrics;

        protected BattleButtonWidgetPresenter()
        {
        }

        public BattleButtonWidgetPresenter(BattleButtonWidget battleButtonWidget,
            FeatureChecker featureChecker,
            LoaderView willyLoader,
            Disposer parentSubscriptions,
            BattleButtonWidgetNavigator navigator,
            RefreshBattle refreshBattle,
            SoundPlayer soundPlayer,
            Translator translator,
            BannerService bannerService,
            Metrics metrics)
        {
            this.metrics = metrics;
            this.battleButtonWidget = battleButtonWidget; 
            this.featureChecker = featureChecker;
            this.willyLoader = willyLoader;
            this.refreshBattle = refreshBattle.Execute;
            this.navigator = navigator;
            this.bannerService = bannerService;
            subscriptions = parentSubscriptions;
            
            battleButtonWidget.OnClick += OnClick;
            battleButtonWidget.Setup(soundPlayer, translator);
        }

        public virtual void Present()
        {
            if (featureChecker.IsBattleModeEnabled())
            {
                // The state is shown first and the timer after it, so an inactive game shows only
                // its state.
                var subscribe = refreshBattle()
                    .Subscribe(maybe => maybe
                        .Do(game =>
                        {
                            battleButtonWidget.Show(game.State);
                            ShowTimerIfBattleIsActive(game);
                        })
                        .DoWhenAbsent(() => battleButtonWidget.ShowWhenNoGame())
                    );
                subscriptions.Add(subscribe);
            }
            else
            {
                battleButtonWidget.Hide();
            }
        }

        private void ShowTimerIfBattleIsActive(BattleGame battleGame)
        {
            if (battleGame.IsActive())
            {
                battleButtonWidget.ShowTimer(battleGame.SecondsLeft());
            }
        }

        public virtual void OnClick()
        {
            bannerService.Hide();
            // The battle is refreshed again on click, so the choice between resuming and opening
            // the lobby uses the latest state.
            var subscribe = refreshBattle()
                .ShowLoading(willyLoader, battle => battle
                    .SelectOrElse(ResumeBattle, PresentBattleLobby)
                )
                .Subscribe();
            subscriptions.Add(subscribe);
        }

        /// <summary>
        /// The resume metric is recorded when this method runs, which is when the navigation stream
        /// is built.
        /// </summary>
        private IObservable<Unit> ResumeBattle(BattleGame battle)
        {
            metrics.BattleGameResumed();
            return navigator.OnBattleGameResumed(battle);
        }

        private IObservable<Unit> PresentBattleLobby()
        {
            return navigator.OnBattleGameCreation();
        }
    }
}
