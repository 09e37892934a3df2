/*
 * Sends the player from streaks mode back to the home screen through the shared Navigator. The
 * protected parameterless constructor and the virtual OnGoBack let subclasses replace the
 * navigation.
 */
using System;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using UniRx;

namespace Garvotor.Fenix.StreaksMode.Presentation.Navigation
{
    public class StreaksModeMainNavigator
    {
        private readonly Navigator baseNavigator;

        protected StreaksModeMainNavigator()
        {}

        public StreaksModeMainNavigator(Navigator baseNavigator)
        {
            this.baseNavigator = baseNavigator;
        }
        
        public virtual void OnGoBack()
        {
            baseNavigator.Navigate<HomePresenter>(presenter => presenter.Present()).Subscribe();
        }
    }
}
