/*
 * Fetches all game summaries from the gateway and, for each list emitted, refreshes local state
 * before passing the list on. The list replaces the whole summary repository, then the set of game
 * ids in the player's turn is sent to the badge service. Errors go through PublishError.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.GamesScreen.Presentation.Services;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class RetrieveGames
    {
        private readonly ClassicModeGateway classicModeGateway;
        private readonly GameSummariesRepository gameSummariesRepository;
        private readonly Garvotor.Fenix.GamesScreen.Presentation.Services.GamesBadgeService gamesBadgeService;
        private readonly IObserver<Exception> errorPublisher;

        protected RetrieveGames()
        {
        }

        public RetrieveGames(ClassicModeGateway classicModeGateway, GameSummariesRepository gameSummariesRepository,
            GamesBadgeService gamesBadgeService, IObserver<Exception> errorPublisher)
        {
            this.classicModeGateway = classicModeGateway;
            this.gameSummariesRepository = gameSummariesRepository;
            this.gamesBadgeService = gamesBadgeService;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<List<GameSummary>> Execute()
        {
            return classicModeGateway
                .FindGameSummaries()
                .Do(UpdateServices)
                .PublishError(errorPublisher);
        }

        /// <summary>
        /// Save must come first because GetInMyTurn reads the repository. In the reverse order, the
        /// badge service would receive ids from the previous list.
        /// </summary>
        private void UpdateServices(List<GameSummary> summaries)
        {
            gameSummariesRepository.Save(summaries);
            gamesBadgeService.UpdateGamesInMyTurn(gameSummariesRepository.GetInMyTurn());
        }
    }
}
