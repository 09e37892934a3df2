/*
 * Calls the streaks endpoints under the user's base URL and turns each HTTP reply into a domain
 * object. Each method builds a URL from the resolver and sends a GET or POST through the HTTP
 * gateway. It then deserializes the body inside a Select and passes the resulting observable
 * through RethrowInvalidSession.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.PowerUps.Infraestructure.Request;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Garvotor.Fenix.StreaksMode.Infrastructure.Request;
using Garvotor.Fenix.StreaksMode.Infrastructure.Response;
using Garvotor.HTTP;
using Newtonsoft.Json.Linq;
using UniRx;
using Game = Garvotor.Fenix.StreaksMode.Core.Domain.Game;

namespace Garvotor.Fenix.StreaksMode.Infrastructure
{
    class HttpStreaksModeApiGateway : StreaksModeGateway
    {
        private readonly UrlResolver resolver;
        private readonly HttpGateway httpGateway;

        public HttpStreaksModeApiGateway(UrlResolver resolver, HttpGateway httpGateway)
        {
            this.resolver = resolver;
            this.httpGateway = httpGateway;
        }

        /// <summary>
        /// Sends a GET to the user's /streaks path and maps the body through
        /// ChallengeResponse.ToChallenge.
        /// </summary>
        public IObservable<Challenge> GetChallenge()
        {
            var url = resolver.UserBaseUrl() + "/streaks";

            var responseObservable = httpGateway.Get(url);

            var challengeObservable = responseObservable
                .Select(response => ChallengeResponse.Deserialize(response.Body).ToChallenge());

            // RethrowInvalidSession is applied after the Select, so errors raised while parsing
            // reach it as well as errors from the request.
            return challengeObservable.RethrowInvalidSession();
        }

        public IObservable<Game> StartGame(string languageCode)
        {
            var url = resolver.UserBaseUrl() + "/streaks/games";
            

            // For a languageCode of "en", the posted body is {"language":"en"}.
            JObject requestBody = new JObject {{"language", languageCode}};
            
            var responseObservable = httpGateway.Post(url, requestBody);

            var challengeObservable = responseObservable
                .Select(response => GameResponse.Deserialize(response.Body).ToGame());

            return challengeObservable.RethrowInvalidSession();
        }

        public IObservable<StageState> SendGuesses(string languageCode, IEnumerable<PlayerGuess> guesses,
            List<ConsumablesRepository.ConsumableUsed> consumablesUsed)
        {
            // The guesses and the consumables used go out together in one POST. The consumables
            // list is converted by ConsumablesRequest before it is assigned.
            var request = new SendGuessesRequest(languageCode, guesses)
            {
                consumables = ConsumablesRequest.ToConsumablesRequest(consumablesUsed)
            };
            
            var url = resolver.UserBaseUrl() + "/streaks/games/guesses";
            var responseObservable = httpGateway.Post(url, request);

            // The reply carries the stage outcome, plus the challenge and game when the server
            // includes them.
            var stageStateObservable = responseObservable
                .Select(response => GuessesResponse.Deserialize(response.Body).ToStageState());

            return stageStateObservable.RethrowInvalidSession();
        }
    }
}
