/*
 * Turns home-screen requests into Navigator moves. The classic and streaks starts return the
 * navigation observable so the caller can wrap it in a loader. Collections, resuming a game on the
 * board or at a question rate, and ranking subscribe at once and return nothing.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.Progress.Core.Domain;
using Garvotor.Fenix.Progress.Presentation;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using Garvotor.Fenix.Social.Presentation;
using Garvotor.Fenix.StreaksMode.Presentation;
using UniRx;

namespace Garvotor.Fenix.Home.Presentation.Navigation
{
    public class HomeNavigator
    {
        private readonly Navigator navigator;
        private readonly Metrics metrics;

        protected HomeNavigator(){}
        
        public HomeNavigator(Navigator navigator, Metrics theMetrics)
        {
            this.navigator = navigator;
            metrics = theMetrics;
        }

        public virtual IObservable<Unit> OnClassicGameStart()
        {
            return navigator.Navigate<BoardPresenter>(delegate(BoardPresenter presenter)
            {
                presenter.PresentGameCreation();
            });
        }

        public virtual IObservable<Unit> OnStreaksModeStart()
        {
            // The metric is logged when this is called, before and whatever happens to the
            // returned observable.
            metrics.WelcomeStreaksMode();
            return navigator.Navigate<StreaksMainPresenter>(delegate(StreaksMainPresenter presenter)
            {
                presenter.PresentFromDashboard();
            });
        }
        
        public virtual void OnShowCollections(UserProgress userProgress, bool stageUnlock)
        {
            GoToCollections(userProgress, stageUnlock);
        }
        
        public virtual void OnResumePendingGameFromBoard(GameState gameState, Step step)
        {
            GoToBoardInMyTurn(gameState, step);
        }
        
        public virtual void OnResumePendingGameFromQuestion(Question question, string stepType, long gameId, bool isCorrectAnswer)
        {
            GoToQuestionInRate(question, stepType, gameId, isCorrectAnswer);
        }
        
        private void GoToCollections(UserProgress userProgress, bool stageUnlock)
        {
            // The subscription is discarded, so callers cannot cancel this navigation.
            navigator.Navigate<CollectionsPresenter>(delegate(CollectionsPresenter presenter)
            {
                presenter.Present(userProgress, stageUnlock);
            }).Subscribe();
        }
        
        private void GoToBoardInMyTurn(GameState gameState, Step step)
        {
            navigator.Navigate<BoardPresenter>(delegate(BoardPresenter presenter)
            {
                presenter.ResumeInMyTurn(gameState, step);
            }).Subscribe();
        }

        private void GoToQuestionInRate(Question question, string stepType, long gameId, bool isCorrectAnswer)
        {
            // Qualified to pick the ClassicMode QuestionPresenter, shown at its rate step for the
            // given game and answer result.
            navigator.Navigate<ClassicMode.Presentation.QuestionPresenter>(delegate(ClassicMode.Presentation.QuestionPresenter presenter)
            {
                presenter.PresentQuestionRate(question, stepType, gameId, isCorrectAnswer);
            }).Subscribe();
        }
        
        public void OnRankingRequested()
        {
            navigator.Navigate<RankingPresenter>(presenter =>
            {
                presenter.Present();
            }).Subscribe();
        }
    }
}
