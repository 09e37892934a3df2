/*
 * Opens the board screen for the games list by asking the shared Navigator for a BoardPresenter
 * and then calling the one presenter method that fits the case: resume in the player's turn at a
 * given step, show it in the opponent's turn, or start creating a game. Each public entry returns
 * the Navigator's observable as it is, so subscribing is left to the caller.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using UniRx;

namespace Garvotor.Fenix.GamesScreen.Presentation.Navigation
{
    public class GamesNavigator
    {
        private readonly Navigator navigator;

        /// <summary>
        /// Leaves navigator null, so an instance built this way can only be used through a subclass
        /// that overrides the public methods.
        /// </summary>
        protected GamesNavigator() { }
        
        public GamesNavigator(Navigator navigator)
        {
            this.navigator = navigator;
        }

        public virtual IObservable<Unit> OnOpenGameInMyTurn(GameState gameState, Step step)
        {
            return GoToBoardInMyTurn(gameState, step);
        }
        
        public virtual IObservable<Unit> OnOpenGameInOpponentTurn(GameState gameState)
        {
            return GoToBoardInOpponentTurn(gameState); 
        }
        
        public virtual IObservable<Unit> OnClassicGameStart()
        {
            return GoToGameCreationInBoard();
        }
      
        private IObservable<Unit> GoToBoardInMyTurn(GameState gameState, Step step)
        {
            // The delegate runs on the BoardPresenter instance that the Navigator hands back,
            // after the navigation has reached it.
            return navigator.Navigate<BoardPresenter>(delegate(BoardPresenter presenter)
            {
                presenter.ResumeInMyTurn(gameState, step);
            });
        }

        private IObservable<Unit> GoToBoardInOpponentTurn(GameState gameState)
        {
            return navigator.Navigate<BoardPresenter>(delegate(BoardPresenter presenter)
            {
                presenter.PresentInOpponentTurn(gameState);
            });
        }

        private IObservable<Unit> GoToGameCreationInBoard()
        {
            return navigator.Navigate<BoardPresenter>(delegate(BoardPresenter presenter)
            {
                presenter.PresentGameCreation();
            });
        }
    }
}
