/*
 * Returns from a finished question streak to the battle screen. It navigates to
 * BattleModePresenter and calls PresentFromQuestion with the battle as it was before the streak,
 * the category played and the count of right answers, which that presenter uses to animate
 * progress before refreshing.
 */
using System;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Presentation
{
    public class BattleQuestionNavigator
    {
        private readonly Navigator baseNavigator;

        protected BattleQuestionNavigator()
        {
            // Needed for Mocks
        }

        public BattleQuestionNavigator(Navigator baseNavigator)
        {
            this.baseNavigator = baseNavigator;
        }

        public virtual void OnStreakFinished(BattleGame previousBattle, Category currentCategory, int rightAnswersAmount)
        {
            baseNavigator.Navigate<BattleModePresenter>(presenter =>
            {
                presenter.PresentFromQuestion(previousBattle, currentCategory, rightAnswersAmount);
            }).Subscribe();
        }
    }
}
