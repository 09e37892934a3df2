/*
 * Builds one URL per game, the game's base URL followed by "/roulette", and uses it for both
 * calls, so reading the roulette and spinning it differ only in the HTTP verb. Each response body
 * is deserialized and mapped to a domain object inside Select, so a parse failure surfaces as an
 * error of the returned observable. RethrowInvalidSession is applied after that mapping.
 */
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.RewardRoulette.Core.Domain;
using Garvotor.Fenix.RewardRoulette.Core.Infrastructure.Response;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.RewardRoulette.Core.Infrastructure
{
    /// <summary>
    /// Reads a game's roulette with GET and spins it with POST, both under the game's URL.
    /// </summary>
    public class HttpRouletteApiGateway : RouletteGateway
    {
        private readonly UrlResolver resolver;
        private readonly HttpGateway httpGateway;

        public HttpRouletteApiGateway(UrlResolver resolver, HttpGateway httpGateway)
        {
            this.resolver = resolver;
            this.httpGateway = httpGateway;
        }

        /// <summary>
        /// An unknown roulette type in the body throws inside ToRoulette.
        /// </summary>
        public IObservable<Roulette> RequestRoulette(long gameId)
        {
            return httpGateway.Get(GetRouletteUrl(gameId))
                .Select(response => RouletteResponse.Deserialize(response.Body).ToRoulette())
                .RethrowInvalidSession();
        }

        public IObservable<Reward> RequestRouletteReward(long gameId)
        {
            return httpGateway.Post(GetRouletteUrl(gameId))
                .Select(response => RouletteRewardResponse.Deserialize(response.Body).ToReward())
                .RethrowInvalidSession();
        }

        private string GetRouletteUrl(long gameId)
        {
            return resolver.GameBaseUrl(gameId) + "/roulette";
        }
    }
}
