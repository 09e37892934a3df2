/*
 * Moves the battle screen to other screens through the shared navigator: back to the home
 * presenter, or on to the question presenter with the chosen battle, progress and category. Each
 * call subscribes to the navigation at once and keeps no handle to it.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Presentation
{
    public class BattleNavigator
    {
        private readonly Navigator baseNavigator;

        protected BattleNavigator()
        {
            // Needed for Mocks
        }

        public BattleNavigator(Navigator baseNavigator)
        {
            this.baseNavigator = baseNavigator;
        }

        public virtual void OnGoBack()
        {
            baseNavigator.Navigate<HomePresenter>(presenter =>
            {
                presenter.Present();
            }).Subscribe();
        }

        /// <summary>
        /// The question presenter receives the same game, progress and category that the popup was
        /// opened for.
        /// </summary>
        public virtual void OnCategoryClicked(BattleGame game, BattleProgress battleProgress, Category category)
        {
            baseNavigator.Navigate<QuestionPresenter>(presenter =>
            {
                presenter.Present(game, battleProgress, category);
            }).Subscribe();
        }
    }
}
