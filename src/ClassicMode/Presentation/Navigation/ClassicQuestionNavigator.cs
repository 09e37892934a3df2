/*
 * Picks the screen after a classic-mode answer. OnGameAdvanced hands the GameAdvanced result one
 * handler per outcome, each navigating to the board, home or games screen through the Navigator.
 * Which handlers run is decided inside GameAdvanced's If methods. GoToShopPopUp instead returns
 * the pop-up navigation for the caller to subscribe to.
 */
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.GamesScreen.Presentation;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using UniRx;
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Fenix.Shared.Core.Service;

namespace Garvotor.Fenix.ClassicMode.Presentation.Navigation
{

    public class ClassicQuestionNavigator {
        private readonly Navigator navigator;
        private readonly InterstitialService interstitialService;

        protected ClassicQuestionNavigator() { }

        public ClassicQuestionNavigator(Navigator navigator, InterstitialService interstitialService, FeatureChecker featureChecker) {
            this.navigator = navigator;
            this.interstitialService = interstitialService;
        }

        public virtual void OnGameAdvanced(long gameId, GameAdvanced gameAdvanced) {
            gameAdvanced
                .IfMyselfAdvances(GoToBoardInMyTurn)
                .IfMyselfWonCharacter(GoToBoardWithCharacterWon)
                .IfMyselfWonThirdCharacterInFirstTurn(GoToBoardWithThirdCharacterAlert)
                .IfMyselfGuessedUnsuccessfully(() => interstitialService.Show().Subscribe(_ => GoToHome()))
                .IfMyselfWonGame(GoToEndOfGameWinFirstTime);
        }

        private void GoToBoardInMyTurn(GameState gameState, Step nextStep)
        {
            navigator.Navigate<BoardPresenter>(presenter => presenter.PresentAfterGuessingRight(gameState, nextStep)).Subscribe();
        }

        private void GoToBoardWithCharacterWon(GameState gameState, Shared.Core.Domain.Category character, Step nextStep)
        {
            navigator.Navigate<BoardPresenter>(presenter => presenter.PresentAfterWinningACharacter(gameState, nextStep, character)).Subscribe();
        }

        private void GoToBoardWithThirdCharacterAlert(GameState gameState, Shared.Core.Domain.Category category)
        {
            navigator.Navigate<BoardPresenter>(presenter => presenter.PresentThirdCharacterAlert(gameState, category)).Subscribe();
        }

        private void GoToHome() {
            navigator.Navigate<HomePresenter>(presenter => presenter.Present()).Subscribe();
        }

        private void GoToEndOfGameWinFirstTime(GameSummary summary) {
            navigator.Navigate<GamesPresenter>(presenter => presenter.PresentFirstEndOfGame(summary)).Subscribe();
        }

        public virtual IObservable<Unit> GoToShopPopUp()
        {
            // Leaves subscribing to the caller, unlike the other routes here.
            return navigator.NavigatePopUp<ShopPopupPresenter>(presenter => presenter.Present(ShopLocation.ClassicMode, false, true));
        }
    }
}
