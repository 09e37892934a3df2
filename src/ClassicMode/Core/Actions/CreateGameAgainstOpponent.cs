/*
 * Creates a classic-mode game against a chosen opponent id, using the language the language
 * service picks for classic mode. When the result is playable, it sends a friend-game metrics
 * event. That event carries the caller's location, whether the language was left as picked, and
 * the number of unfinished games. The creation stream goes through PublishError with the injected
 * error observer.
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
    public class CreateGameAgainstOpponent
    {
        private readonly ClassicModeGateway classicModeGateway;
        private readonly GameLanguageService gameLanguageService;
        private readonly Metrics metrics;
        private readonly IObserver<System.Exception> errorPublisher;

        /// <summary>
        /// This constructor, together with the virtual Execute, lets a subclass override Execute
        /// without supplying dependencies.
        /// </summary>
        protected CreateGameAgainstOpponent() {}

        public CreateGameAgainstOpponent(ClassicModeGateway classicModeGateway, GameLanguageService gameLanguageService, Metrics metrics, IObserver<System.Exception> errorPublisher)
        {
            this.classicModeGateway = classicModeGateway;
            this.gameLanguageService = gameLanguageService;
            this.metrics = metrics;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<GameInMyTurn> Execute(long opponentId, Metrics.GameAgainstFriendLocation location)
        {
            // The metric is sent from inside Do, so it runs only when a caller subscribes, and
            // only for games whose IfPlayable invokes its callback.
            return classicModeGateway.CreateGameAgainstOpponent(gameLanguageService.GetForClassicMode(), opponentId)
                .Do(game => game.IfPlayable((_, __) => SendCreateGameMetrics(location)))
                .PublishError(errorPublisher);
        }

        private void SendCreateGameMetrics(Metrics.GameAgainstFriendLocation location)
        {
            // A game counts as unfinished when its outcome has no end reason, and the count comes
            // from a fresh fetch of game summaries.
            classicModeGateway.FindGameSummaries().Select(games => games.Where(game => game.Outcome.EndReason.IsNothing()).ToList())
                .Subscribe(games =>
                {
                    // The location passed to Execute is forwarded unchanged, and the first
                    // argument is true when the classic-mode language has not been overridden.
                    metrics.CreateGameAgainstFriend(!gameLanguageService.IsClassicModeLanguageOverriden(), games.Count, location);
                });
        }
    }
}
