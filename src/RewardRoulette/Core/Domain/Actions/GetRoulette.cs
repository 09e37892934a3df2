/*
 * Requests the roulette for a game id from the gateway and passes the result through PublishError
 * with the error observer. The protected parameterless constructor leaves both fields null;
 * Execute is virtual.
 */
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.RewardRoulette.Core.Domain.Actions
{
    public class GetRoulette
    {
        private readonly RouletteGateway rouletteApi;

        private readonly IObserver<System.Exception> errorPublisher;

        protected GetRoulette()
        {
        }

        public GetRoulette(RouletteGateway rouletteApi, IObserver<System.Exception> errorPublisher)
        {
            this.rouletteApi = rouletteApi;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<Roulette> Execute(long gameId)
        {
            return rouletteApi.RequestRoulette(gameId)
                .PublishError(errorPublisher);
        }
    }
}
