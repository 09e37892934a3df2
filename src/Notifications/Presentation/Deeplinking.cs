using System;
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Notifications.Core;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Notifications.Presentation
{
    /// <summary>
    /// Opens what a tapped push notification is about: a game in the player's turn goes to its
    /// board, a finished game shows its result, anything else the games list. Execute runs after
    /// every login and replaces the listening started by the previous one.
    /// </summary>
    public class Deeplinking
    {
        private readonly PushNotifications pushNotifications;
        private readonly RetrieveGames retrieveGames;
        private readonly ResumeGame resumeGame;
        private readonly RetrieveGameSummary retrieveGameSummary;
        private readonly SynchronizeInventory synchronizeInventory;
        private readonly LoaderView loader;
        private readonly DeeplinkingNavigator navigator;
        private IDisposable subscription = Disposable.Empty;

        protected Deeplinking() { }

        public Deeplinking(PushNotifications pushNotifications, RetrieveGames retrieveGames, ResumeGame resumeGame,
            RetrieveGameSummary retrieveGameSummary, SynchronizeInventory synchronizeInventory, LoaderView loader,
            DeeplinkingNavigator navigator)
        {
            this.pushNotifications = pushNotifications;
            this.retrieveGames = retrieveGames;
            this.resumeGame = resumeGame;
            this.retrieveGameSummary = retrieveGameSummary;
            this.synchronizeInventory = synchronizeInventory;
            this.loader = loader;
            this.navigator = navigator;
        }

        public virtual IDisposable Execute()
        {
            subscription.Dispose();
            subscription = pushNotifications.TappedNotifications()
                .SelectMany(Open)
                .Subscribe();
            return subscription;
        }

        private IObservable<Unit> Open(Notification notification)
        {
            switch (notification.Reason)
            {
                case NotificationReason.YourTurn:
                case NotificationReason.GameNearlyExpired:
                    return resumeGame.Execute(notification.GameId)
                        .ShowLoading(loader)
                        .SelectMany(OpenInMyTurn);
                case NotificationReason.YouWin:
                case NotificationReason.YouLost:
                case NotificationReason.OpponentRejected:
                case NotificationReason.GameExpired:
                case NotificationReason.OpponentResigned:
                    // The summaries are fetched first, since the finished game is looked up among
                    // them; the inventory brings in what the game gave.
                    return synchronizeInventory.Execute()
                        .SelectMany(_ => retrieveGames.Execute())
                        .ShowLoading(loader)
                        .SelectMany(_ => retrieveGameSummary.Execute(notification.GameId)
                            .SelectOrElse(navigator.GoToEndOfGame, navigator.GoToGames));
                default:
                    return navigator.GoToGames();
            }
        }

        /// <summary>
        /// Without lives to play, the games list opens instead of the board.
        /// </summary>
        private IObservable<Unit> OpenInMyTurn(GameInMyTurn game)
        {
            var navigation = navigator.GoToGames();
            game.IfPlayable((state, step) => navigation = navigator.GoToBoard(state, step));
            return navigation;
        }
    }
}
