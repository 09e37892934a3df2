/*
 * Fetches the state of one classic-mode game by id through the gateway and routes the stream
 * through PublishError with the injected error observer.
 */
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class GetGameState
    {
        private readonly ClassicModeGateway apiGateway;
        private readonly IObserver<System.Exception> errorPublisher;

        /// <summary>
        /// This constructor, together with the virtual Execute, lets a subclass override Execute
        /// without supplying dependencies.
        /// </summary>
        protected GetGameState() {}

        public GetGameState(ClassicModeGateway apiGateway, IObserver<System.Exception> errorPublisher)
        {
            this.apiGateway = apiGateway;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<GameState> Execute(long gameId)
        {
            return apiGateway.GetGameState(gameId).PublishError(errorPublisher);
        }
    }
}
