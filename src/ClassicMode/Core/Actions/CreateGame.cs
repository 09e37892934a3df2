/*
 * Creates a classic-mode game against a random opponent in the language the language service picks
 * for classic mode. When the result is playable, it sends a metrics event that includes how many
 * of the player's games are still unfinished. The creation stream goes through PublishError with
 * the injected error observer.
 */
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class CreateGame
    {
        private readonly ClassicModeGateway classicModeGateway;
        private readonly GameLanguageService gameLanguageService;
        private readonly Metrics metrics;
        private readonly IObserver<System.Exception> errorPublisher;

        /// <summary>
        /// This constructor, together with the virtual Execute, lets a subclass override Execute
        /// without supplying dependencies.
        /// </summary>
        protected CreateGame() {}

        public CreateGame(ClassicModeGateway classicModeGateway, GameLanguageService gameLanguageService, Metrics metrics, IObserver<System.Exception> errorPublisher)
        {
            this.classicModeGateway = classicModeGateway;
            this.gameLanguageService = gameLanguageService;
            this.metrics = metrics;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<GameInMyTurn> Execute()
        {
            // The metric is sent from inside Do, so it runs only when a caller subscribes, and
            // only for games whose IfPlayable invokes its callback.
            return classicModeGateway.CreateGame(gameLanguageService.GetForClassicMode())
                .Do(game => game.IfPlayable((_, __) => SendCreateGameMetrics()))
                .PublishError(errorPublisher);
        }

        private void SendCreateGameMetrics()
        {
            // A game counts as unfinished when its outcome has no end reason, and the count comes
            // from a fresh fetch of game summaries.
            classicModeGateway.FindGameSummaries().Select(games => games.Where(game => game.Outcome.EndReason.IsNothing()).ToList())
                .Subscribe(games =>
                {
                    // The first argument is true when the classic-mode language has not been
                    // overridden.
                    metrics.CreateGameAgainstRandomFromDashboard(!gameLanguageService.IsClassicModeLanguageOverriden(), games.Count);
                });
        }
    }
}
