/*
 * Sends the player from the board to the question screen or home through the shared Navigator,
 * subscribing to each navigation with no handlers.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Presentation.Navigation;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Presentation.Navigation
{
    public class BoardNavigator
    {
        private readonly Navigator navigator;

        protected BoardNavigator() { }

        public BoardNavigator(Navigator navigator)
        {
            this.navigator = navigator;
        }

        public virtual void OnCategoryModalClick(QuestionGroup questionGroup, long gameId, string stepType)
        {
            GoToQuestion(questionGroup, gameId, stepType);
        }

        public virtual void OnPlayForCharacter(long gameId, QuestionGroup questionGroup)
        {
            // A character play always uses the CROWN step type, while a category modal click
            // passes on the step type it was given.
            GoToQuestion(questionGroup, gameId, "CROWN");
        }

        public virtual void OnExit()
        {
            navigator.Navigate<HomePresenter>(presenter => presenter.Present()).Subscribe();
        }

        private void GoToQuestion(QuestionGroup questionGroup, long gameId, string stepType)
        {
            navigator.Navigate<QuestionPresenter>(presenter => presenter.PresentDefaultQuestion(questionGroup, gameId, stepType)).Subscribe();
        }
    }
}
