/*
 * Talks to the game server over HTTP for classic-mode games: creating games, resigning, fetching
 * game state and dashboard summaries, and sending answers. Each public method builds a URL through
 * the resolver, calls httpGateway with Get or Post, deserializes the body into a GameResponse or
 * FindGamesResponse, maps that to a domain value and ends with RethrowInvalidSession. ResignTurn
 * chains the read path and the answer path: it fetches the game, builds a time-up guess for the
 * current step and sends it like any other answer. FindGameSummaries also writes the server's
 * days-since-join value into the stored player profile as a side effect.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Core.Infrastructure.Request;
using Garvotor.Fenix.ClassicMode.Core.Infrastructure.Response;
using Garvotor.Fenix.Inventory.Core;
using static Garvotor.Fenix.Inventory.Core.ConsumablesRepository;
using Garvotor.Fenix.PowerUps.Infraestructure.Request;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.HTTP;
using Functional.Maybe;
using Newtonsoft.Json.Linq;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure
{
    public class HttpClassicModeGateway : ClassicModeGateway
    {
        
        private readonly UrlResolver resolver;
        private readonly HttpGateway httpGateway;
        private readonly PlayerDetails playerDetails;
        /// <summary>
        /// Read on every mapping to GameInMyTurn, so the lives flag is checked per response rather
        /// than fixed when the gateway is built.
        /// </summary>
        private readonly FeatureChecker featureChecker;

        public HttpClassicModeGateway(UrlResolver resolver, HttpGateway httpGateway, PlayerDetails playerDetails, FeatureChecker featureChecker)
        {
            this.resolver = resolver;
            this.httpGateway = httpGateway;
            this.playerDetails = playerDetails;
            this.featureChecker = featureChecker;
        }

        /// <summary>
        /// Posts a random-opponent request to the game base URL; the created game comes back in the
        /// body and is mapped the same way as a fetched game.
        /// </summary>
        public IObservable<GameInMyTurn> CreateGame(string language)
        {
            var url = GetGameBaseUrl();
            var request = CreateGameRequest.Random(language);
            return httpGateway.Post(url, request)
                              .Select(response => GameResponse.Deserialize(response.Body))
                              .Select(MapResponseToGameInMyTurn)
                              .RethrowInvalidSession();
        }

        /// <summary>
        /// Same flow as CreateGame; only the request body differs, naming the opponent by id.
        /// </summary>
        public IObservable<GameInMyTurn> CreateGameAgainstOpponent(string language, long opponentId)
        {
            var url = GetGameBaseUrl();
            var request = CreateGameRequest.Opponent(language, opponentId);
            return httpGateway.Post(url, request)
                              .Select(response => GameResponse.Deserialize(response.Body))
                              .Select(MapResponseToGameInMyTurn)
                              .RethrowInvalidSession();
        }

        /// <summary>
        /// Same flow as CreateGame, with the opponent named by Facebook id.
        /// </summary>
        public IObservable<GameInMyTurn> CreateGameAgainstFacebookOpponent(string language, string facebookId)
        {
            var url = GetGameBaseUrl();
            var request = CreateGameRequest.FacebookOpponent(language, facebookId);
            return httpGateway.Post(url, request)
                              .Select(response => GameResponse.Deserialize(response.Body))
                              .Select(MapResponseToGameInMyTurn)
                              .RethrowInvalidSession();
        }

        public IObservable<GameSummary> ResignGame(long gameId)
        {
            // Resigning posts an action object to the game's actions endpoint; the response holds
            // the whole game, of which only the summary is returned.
            var url = GetGameBaseUrl(gameId) + "/actions";
            var jObject = new JObject { { "action", "RESIGN" } };
            var resignGameHttpResponse = httpGateway.Post(url, jObject);
            return resignGameHttpResponse.Select(response => GameResponse.Deserialize(response.Body))
                                         .Select(gameResponse => gameResponse.GetGameSummary())
                                         .RethrowInvalidSession();
        }

        /// <summary>
        /// Gives up the current turn by answering it as timed out: it reads the game, takes its
        /// current step, builds one time-up guess, and sends it alone with no consumables, a
        /// neutral rate and the guess's own step type.
        /// </summary>
        public IObservable<Unit> ResignTurn(long gameId)
        {
            return GetGameResponse(gameId)
                .Select(gameResponse => gameResponse.GetStep())
                .Select(step => GetTimedUpGuessForGame(gameId, step))
                .SelectMany(timedUpGuess => SendGuess(gameId, new List<PlayerGuess> {timedUpGuess},
                                                       new List<ConsumableUsed>(), QuestionRate.Neutral, timedUpGuess.StepType))
                .AsUnitObservable()
                .RethrowInvalidSession();
        }

        public IObservable<GameState> GetGameState(long gameId)
        {
            return GetGameResponse(gameId)
                .Select(gameResponse => gameResponse.GetGameState())
                .RethrowInvalidSession();
        }

        public IObservable<Unit> RejectGameInvitation(long gameId)
        {
            // Uses the same actions endpoint as ResignGame, with a different action name; the
            // response body is not read, so only success or failure reaches the caller.
            var url = GetGameBaseUrl(gameId) + "/actions";
            var jObject = new JObject { { "action", "REJECT" } };
            return httpGateway.Post(url, jObject)
                              .RethrowInvalidSession()
                              .AsUnitObservable();
        }

        public IObservable<List<GameSummary>> FindGameSummaries()
        {
            var url = resolver.UserBaseUrl() + "/dashboard";
            // The Do step runs before the summaries are taken out, because DaysSinceJoin is on the
            // full response and not on the summaries.
            return httpGateway.Get(url)
                              .Select(response => FindGamesResponse.Deserialize(response.Body))
                              .Do(UpdateDaysSinceJoin)
                              .Select(gamesFound => gamesFound.GetGameSummaries())
                              .RethrowInvalidSession();
        }

        private void UpdateDaysSinceJoin(FindGamesResponse response)
        {
            // Sets the server's days-since-join on the current profile, then passes that profile
            // to UpdateProfile so the new value is stored.
            playerDetails.GetProfile().Do(profile =>
            {
                profile.SetDaysSinceJoin(response.DaysSinceJoin);
                playerDetails.UpdateProfile(profile);
            });
        }

        /// <summary>
        /// guesses must hold at least one entry: the answers are sent either way, but reading the
        /// result calls Last(), which throws InvalidOperationException on an empty list.
        /// </summary>
        public virtual IObservable<GameAdvanced> GuessAndGetNextStep(long gameId, List<PlayerGuess> guesses,
            List<ConsumableUsed> consumablesUsed, QuestionRate rate, string stepType)
        {
            return SendGuess(gameId, guesses, consumablesUsed, rate, stepType)
                .Select(httpResponse => GameResponse.Deserialize(httpResponse.Body))
                .Select(gameResponse => gameResponse.GetGameAdvanced(guesses.Last().Category, stepType))
                .RethrowInvalidSession();
        }

        public IObservable<GameInMyTurn> GetGameInMyTurn(long gameId)
        {
            return GetGameResponse(gameId)
                .Select(MapResponseToGameInMyTurn)
                .RethrowInvalidSession();
        }

        private IObservable<HttpResponse> SendGuess(long gameId, List<PlayerGuess> guesses, List<ConsumableUsed> consumablesUsed, QuestionRate rate, string stepType)
        {
            // Builds one AnswerRequest per guess, in order, and posts them together with the
            // consumables to the game's answers endpoint.
            var url = GetGameBaseUrl(gameId) + "/answers";
            var answers = new List<AnswerRequest>();
            foreach (var guess in guesses)
            {
                // Only the last guess carries the caller's rate; with three guesses and rate R the
                // answers go out as Neutral, Neutral, R. The match uses Equals, so an earlier
                // guess equal to the last one also gets R.
                var isLastGuess = guesses.Last().Equals(guess);
                var questionRate = QuestionRate.Neutral;
                if (isLastGuess)
                    questionRate = rate;
                // Every answer built here is sent with backgroundGuess set to false.
                var backgroundGuess = false;
                var answerRequest = AnswerRequest.CreateFromGuessAndRate(guess, backgroundGuess, questionRate);
                answers.Add(answerRequest);
            }
            var answersRequest = new AnswersRequest()
            {
                type = stepType,
                answers = answers,
                consumables = ConsumablesRequest.ToConsumablesRequest(consumablesUsed)
            };
            // Replaces the answers with copies that keep only answer, category, id, vote and
            // secondChanceQuestion; any other field set by CreateFromGuessAndRate is left at its
            // default.
            answersRequest.answers = mapToAnswerRequestWithoutP2PowerUps(answersRequest);

            // Returns the raw response; ResignTurn and GuessAndGetNextStep each read it their own
            // way and apply RethrowInvalidSession themselves.
            return httpGateway.Post(url, answersRequest);
        }
        
        private static List<AnswerRequest> mapToAnswerRequestWithoutP2PowerUps(AnswersRequest answersRequest)
        {
            var answers = answersRequest.answers.Select(answer => new AnswerRequest()
            {
                answer = answer.answer,
                category = answer.category,
                id = answer.id,
                vote = answer.vote,
                secondChanceQuestion = answer.secondChanceQuestion
            }).ToList();
            return answers;
        }

        /// <summary>
        /// Shared read path for ResignTurn, GetGameState and GetGameInMyTurn, which fetch the game
        /// by id and deserialize it before mapping.
        /// </summary>
        private IObservable<GameResponse> GetGameResponse(long gameId)
        {
            var url = GetGameBaseUrl(gameId);
            return httpGateway.Get(url)
                              .Select(response => GameResponse.Deserialize(response.Body))
                              .RethrowInvalidSession();
        }

        private GameInMyTurn MapResponseToGameInMyTurn(GameResponse gameResponse)
        {
            return gameResponse.GetGameInMyTurn(featureChecker.IsLivesEnabled());
        }
        
        /// <summary>
        /// Builds a time-up guess for the step's default question: a normal step uses its question
        /// group, a crown step uses the first entry of its questions, and the guess is tagged
        /// "NORMAL" or "CROWN" to match. Power-ups are always empty. If neither branch runs, the
        /// result stays null.
        /// </summary>
        private static PlayerGuess GetTimedUpGuessForGame(long gameId, Step step)
        {
            PlayerGuess result = null;
            step
                .IfNormal(questionGroup =>
                {
                    var question = questionGroup.DefaultQuestion;
                    result = PlayerGuess.TimeUp(gameId, question.Id, question.Category, new PowerUpsCollection(), "NORMAL");
                })
                .IfCrown(questions =>
                {
                    var question = questions.First().Value.DefaultQuestion;
                    result = PlayerGuess.TimeUp(gameId, question.Id, question.Category, new PowerUpsCollection(), "CROWN");
                });
            return result;
        }
        
        private string GetGameBaseUrl()
        {
            return resolver.GameV4BaseUrl();
        }

        /// <summary>
        /// Game-specific URL; ResignGame and RejectGameInvitation append "/actions" to it, and
        /// SendGuess appends "/answers".
        /// </summary>
        private string GetGameBaseUrl(long gameId)
        {
            return resolver.GameV4BaseUrl(gameId);
        }
    }
}
