/*
 * Turns the battle button's two outcomes, resuming a game or starting one, into navigation to
 * BattleModePresenter through the shared Navigator, passing along the call to run on it. Both
 * methods return the navigation's Unit stream, so the caller can wait on it.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using System;
using UniRx;


namespace Garvotor.Fenix.BattleMode.Presentation.Widget
{
    public class BattleButtonWidgetNavigator
    {
        private readonly Navigator navigator;

        protected BattleButtonWidgetNavigator()
        {
        }
        
        public BattleButtonWidgetNavigator(Navigator navigator)
        {
            this.navigator = navigator;
        }

        public virtual IObservable<Unit> OnBattleGameResumed(BattleGame game)
        {
            return navigator.Navigate<BattleModePresenter>(presenter => presenter.ResumeGame(game));
        }
        
        public virtual IObservable<Unit> OnBattleGameCreation()
        {
            return navigator.Navigate<BattleModePresenter>(presenter => presenter.PresentLobby());
        }
    }
}
