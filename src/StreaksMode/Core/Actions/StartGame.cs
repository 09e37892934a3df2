/*
 * Asks the gateway for a new game in the streaks-mode language and stores it as the current game.
 * It then resets the another-chance use count and reports a start metric. Errors go to the shared
 * error observer.
 */
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Garvotor.Fenix.StreaksMode.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.StreaksMode.Core.Actions
{
    public class StartGame
    {
        private readonly StreaksModeGateway gateway;
        private readonly GameRepository gameRepository;
        private readonly IObserver<System.Exception> errorPublisher;
        private readonly GameLanguageService gameLanguageService;
        private readonly Metrics metrics;
        private readonly System.Action resetAnotherChanceUses;

        protected StartGame(){}
        
        public StartGame(StreaksModeGateway gateway, 
                         GameRepository gameRepository,
                         IObserver<System.Exception> errorPublisher,
                         AnotherChanceUsesRepository anotherChanceUsesRepository,
                         GameLanguageService gameLanguageService, 
                         Metrics theMetrics)
        {
            this.gateway = gateway;
            this.gameRepository = gameRepository;
            this.errorPublisher = errorPublisher;
            this.gameLanguageService = gameLanguageService;
            metrics = theMetrics;
            // Only the Reset method of the uses repository is kept, as a delegate bound to that
            // instance.
            resetAnotherChanceUses = anotherChanceUsesRepository.Reset;
        }

        public virtual IObservable<Game> Execute()
        {
            // For each game emitted, the game is stored first and then the reset and start metric
            // run, so both happen only after a game has arrived. A failing request stores nothing
            // and leaves the count unchanged.
            return gateway.StartGame(gameLanguageService.GetForStreaksMode())
                          .Do(gameRepository.Put)
                          .Do(_ => { resetAnotherChanceUses(); metrics.StartStreaksMode(); })
                          .PublishError(errorPublisher);
        }
    }
}
