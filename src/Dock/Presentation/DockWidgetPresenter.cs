/*
 * Runs the bottom dock bar: DockWidgetPresenter reacts to tab taps from the DockWidget, and
 * DockWidgetNavigator turns the chosen DockLocation into navigation to the matching screen
 * presenter. Each Present sets which tabs are visible, refreshes the games badge, starts listening
 * to notifications so the game list is fetched again, and then shows the widget. The presenter
 * keeps the last shown location, so a tap on the active tab is ignored and the widget can tell the
 * previous tab to animate out. Hide disposes the notification subscriptions that Present created.
 * A back action asks for confirmation before the app is sent to the background.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.GamesScreen.Presentation.Services;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Home.Presentation;
using UnityEngine;
using Garvotor.Fenix.GamesScreen.Presentation;
using Garvotor.Fenix.Friends.Presentation;
using Garvotor.Fenix.PlayerSettings.Presentation;
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Fenix.Social.Presentation;

namespace Garvotor.Fenix.Dock.Presentation
{
    /// <summary>
    /// Maps a dock location to a screen presenter. Each branch calls Subscribe on the navigation,
    /// so the screen change starts on this call and needs no subscriber from the caller.
    /// </summary>
    public class DockWidgetNavigator
    {

        private readonly Navigator navigator;

        protected DockWidgetNavigator() { }

        public DockWidgetNavigator(Navigator baseNavigator)
        {
            navigator = baseNavigator;
        }

        public virtual void OnSelect(DockLocation location)
        {
            // Dashboard and Home both open HomePresenter. A location that matches no branch causes
            // no navigation at all.
            if (DockLocation.Dashboard == location)
            {
                navigator.Navigate<HomePresenter>(presenter => presenter.Present()).Subscribe();
            }
            else if (location == DockLocation.Home)
            {
                navigator.Navigate<HomePresenter>(presenter => presenter.Present()).Subscribe();
            }
            else if (location == DockLocation.Games)
            {
                navigator.Navigate<GamesPresenter>(presenter => presenter.Present(false)).Subscribe();
            }
            else if (location == DockLocation.Friends)
            {
                navigator.Navigate<FriendsPresenter>(presenter => presenter.Present()).Subscribe();
            }
            else if (location == DockLocation.Settings)
            {
                // SettingsPresenter.Present returns an observable, so it is subscribed inside the
                // callback to make it run. The outer Subscribe starts the navigation itself.
                navigator.Navigate<SettingsPresenter>(
                    presenter =>
                    {
                        presenter.Present().Subscribe();
                    }).Subscribe();
            }
            else if (location == DockLocation.Shop)
            {
                navigator.Navigate<ShopScreenPresenter>(presenter => presenter.Present()).Subscribe();
            }
            else if (location == DockLocation.Teams)
            {
                navigator.Navigate<TeamsPresenter>(presenter => presenter.Present()).Subscribe();
            }
        }
    }

    public class DockWidgetPresenter : Hideable
    {
        private readonly DockWidget widget;

        private readonly Disposer subscriptions = Disposer.Create();

        private readonly DockWidgetNavigator navigator;
        private readonly GamesBadgeService gamesBadgeService;
        private readonly IObservable<Notification> notifications;
        private readonly ModalWidget generalPopUpWidget;
        private readonly Translator translator;
        private readonly Metrics metrics;
        /// <summary>
        /// Each event starts with an empty handler, so it can be raised even when nothing has
        /// subscribed.
        /// </summary>
        public event Action<List<GameSummary>> OnGamesUpdatedFromNotification = _ => { };
        public event Action OnPresent = () => { };
        public event Action OnHide = () => { };

        private readonly Func<IObservable<List<GameSummary>>> retrieveGames;

        private readonly Func<bool> isShowTeamsEnabled;
        private readonly Func<bool> isShopEnabled;

        /// <summary>
        /// Holds the location passed to the last Present and stays Nothing until the first one.
        /// Select reads it to ignore a tap on the active tab, and widget.Show receives it as the
        /// previous tab.
        /// </summary>
        private Maybe<DockLocation> currentLocation = Maybe<DockLocation>.Nothing;

        protected DockWidgetPresenter() {}

        /// <summary>
        /// The feature checks are stored as delegates rather than as values, so they are read again
        /// on every Present. The widget's tap and back events are connected here, once for the life
        /// of the presenter.
        /// </summary>
        public DockWidgetPresenter(RetrieveGames retrieveGamesAction,
            DockWidget widget,
            DockWidgetNavigator navigator,
            GamesBadgeService gamesBadgeService,
            IObservable<Notification> notifications,
            ModalWidget generalPopUpWidget,
            Translator translator,
            FeatureChecker featureChecker,
            Metrics metrics)
        {
            retrieveGames = retrieveGamesAction.Execute;
            this.widget = widget;
            this.navigator = navigator;
            this.gamesBadgeService = gamesBadgeService;
            this.notifications = notifications;
            this.generalPopUpWidget = generalPopUpWidget;
            this.translator = translator;
            this.metrics = metrics;
            isShowTeamsEnabled = featureChecker.IsShowTeamsEnabled;
            isShopEnabled = featureChecker.IsShopEnabled;

            gamesBadgeService.OnBadgeUpdate += UpdateGamesBadge;
            widget.OnNavigate += Select;
            widget.OnBackAction += OnBack;
        }

        /// <summary>
        /// Tab visibility and the badge are set before widget.Show, so the dock appears already in
        /// its final state. Each call adds a new notification subscription to the disposer, and
        /// Hide releases it.
        /// </summary>
        public virtual void Present(DockLocation location)
        {
            ToggleTeamsButton();
            ToggleShopButton();
            ToggleVisibleButtons();

            UpdateGamesBadge();
            IDisposable updateGamesDispose = UpdateGamesOnNotifications();
            subscriptions.Add(updateGamesDispose);

            metrics.ShowNavigationTab(location);
            // Show needs the old value of currentLocation to mark the previous tab, so the field
            // is updated only after this call. For example, going from Games to Shop passes (Shop,
            // Games), and then currentLocation becomes Shop.
            widget.Show(location, currentLocation);
            currentLocation = location.ToMaybe();
            OnPresent();
        }

        public virtual void Hide()
        {
            subscriptions.Dispose();
            widget.Hide();
            OnHide();
        }

        public Type GetViewType() => typeof(DockWidget);

        public virtual void Select(DockLocation location)
        {
            // Example: if currentLocation is Games, a tap on Games does nothing and a tap on Shop
            // goes to the navigator. Before the first Present, currentLocation is Nothing and
            // every tap navigates.
            var sameLocation = currentLocation.Select(current => current == location)
                .OrElse(false);
            if (sameLocation)
                return;
            navigator.OnSelect(location);
        }

        private void ToggleTeamsButton()
        {
            widget.ToggleButtonVisible(DockLocation.Teams, isShowTeamsEnabled());
        }

        private void ToggleShopButton()
        {
            widget.ToggleButtonVisible(DockLocation.Shop, isShopEnabled());
        }

        /// <summary>
        /// This runs after the Teams and Shop toggles. Dashboard and Friends are hidden on every
        /// Present, and Home and Games are shown on every Present.
        /// </summary>
        private void ToggleVisibleButtons()
        {
            widget.ToggleButtonVisible(DockLocation.Dashboard, false);
            widget.ToggleButtonVisible(DockLocation.Friends, false);
            widget.ToggleButtonVisible(DockLocation.Home, true);
            widget.ToggleButtonVisible(DockLocation.Games, true);
        }

        public virtual void UpdateGamesBadge()
        {
            // The badge shows the number of games in the player's turn, and it appears unseen
            // while there are new games. Example: 2 games with HasNewGames true gives
            // SetGamesBadge(2, false).
            var gamesInMyTurn = gamesBadgeService.GetGamesInMyTurn();
            widget.SetGamesBadge(gamesInMyTurn, !gamesBadgeService.HasNewGames());
        }

        public void UpdateTeamsBadge(int count)
        {
            widget.SetTeamsBadge(count);
        }

        private IDisposable UpdateGamesOnNotifications()
        {
            // Each notification fetches the game list again and passes the result to
            // OnGamesUpdatedFromNotification. The event's delegate is read when Subscribe runs, so
            // a handler added after Present is not called by this subscription. If fetches
            // overlap, SelectMany can deliver their results in any order.
            return notifications
                .SelectMany(_ => retrieveGames())
                .Subscribe(OnGamesUpdatedFromNotification);
        }
        
        private void OnBack()
        {
            var title = translator.TranslateByPosition("TID_exit");
            var message = translator.TranslateByPosition("TID_confirm_exit_app");
            var accept = translator.TranslateByPosition("TID_accept");
            var decline = translator.TranslateByPosition("TID_cancel");

            // Accept minimizes the app, and decline closes the dialog without doing anything else.
            generalPopUpWidget.ShowConfirmation(title, message, accept, decline, Minimize, () => { });
        }

        private void Minimize()
        {
            // Uses the Android Java bridge to get the UnityPlayer's current activity and call
            // moveTaskToBack. This puts the app in the background instead of quitting it.
            AndroidJavaObject unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("moveTaskToBack", true);
        }
    }
}
