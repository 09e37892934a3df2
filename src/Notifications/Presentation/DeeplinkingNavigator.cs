/*
 * Each method describes a navigation through the shared Navigator and tells the target presenter
 * what to do once it is reached: resume the board in the player's turn, show a finished game's
 * summary, or show the games list.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.GamesScreen.Presentation;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using UniRx;

namespace Garvotor.Fenix.Notifications.Presentation
{
    /// <summary>
    /// The screens a tapped notification can lead to; each navigation runs once subscribed.
    /// </summary>
    public class DeeplinkingNavigator
    {
        private readonly Navigator navigator;

        protected DeeplinkingNavigator() { }

        public DeeplinkingNavigator(Navigator navigator)
        {
            this.navigator = navigator;
        }

        public virtual IObservable<Unit> GoToBoard(GameState gameState, Step step)
        {
            return navigator.Navigate<BoardPresenter>(presenter => presenter.ResumeInMyTurn(gameState, step));
        }

        public virtual IObservable<Unit> GoToEndOfGame(GameSummary summary)
        {
            // The end of a game is shown on the games screen, so this method and GoToGames both
            // target GamesPresenter.
            return navigator.Navigate<GamesPresenter>(presenter => presenter.PresentFirstEndOfGame(summary));
        }

        public virtual IObservable<Unit> GoToGames()
        {
            return navigator.Navigate<GamesPresenter>(presenter => presenter.Present());
        }
    }
}
