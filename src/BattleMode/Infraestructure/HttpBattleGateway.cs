/*
 * Implements BattleGateway over HTTP. Each method builds a URL under the user base URL, sends a
 * JSON body or a GET through HttpGateway, and maps the response body to domain objects. StartGame
 * (POST), UpdateGame (PUT) and RetrieveGame (GET) all use /v1/battle/game. FinishReward posts to
 * /v1/battle/finish and FindQuestions to /v1/battle/questions. Every stream ends with
 * RethrowInvalidSession, and FindQuestionsRequest defines the body of the questions call.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Infraestructure.Request;
using Garvotor.Fenix.BattleMode.Infraestructure.Response;
using static Garvotor.Fenix.Inventory.Core.ConsumablesRepository;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;
using Newtonsoft.Json.Linq;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Infraestructure
{
    public class HttpBattleGateway : BattleGateway
    {
        private readonly HttpGateway httpGateway;
        private readonly UrlResolver resolver;

        public HttpBattleGateway(UrlResolver resolver, HttpGateway httpGateway)
        {
            this.resolver = resolver;
            this.httpGateway = httpGateway;
        }

        public IObservable<BattleGame> StartGame(string languageCode, string battleMode)
        {
            var url = resolver.UserBaseUrl() + "/v1/battle/game";
            // The mode is passed through as the caller's raw string here. The other methods send
            // the name of a BattleMatchMode member under the same key.
            var body = new JObject {{"language", languageCode}, {"battle_mode", battleMode}};

            return httpGateway.Post(url, body)
                .Select(response => BattleGameResponse.Deserialize(response.Body).ToGame())
                .RethrowInvalidSession();
        }

        public IObservable<Unit> FinishReward(BattleMatchMode battleMode)
        {
            var url = resolver.UserBaseUrl() + "/v1/battle/finish";
            // The enum is sent as its member name, not as its number.
            var body = new JObject {{"battle_mode", battleMode.ToString()}};

            return httpGateway.Post(url, body).AsUnitObservable().RethrowInvalidSession();
        }

        public IObservable<BattleGame> UpdateGame(BattleMatchMode battleMode, Category category, string language, List<BattleAnswer> answers, List<ConsumableUsed> consumables)
        {
            var url = resolver.UserBaseUrl() + "/v1/battle/game";
            // SendGuessesRequest turns the enums into their names and each answer into a
            // question_id/answer_index pair.
            var body = new SendGuessesRequest(battleMode, category, language, answers, consumables);

            return httpGateway.Put(url, body)
                .Select(response => BattleGameResponse.Deserialize(response.Body).ToGame()).RethrowInvalidSession();
        }

        public IObservable<Maybe<BattleGame>> RetrieveGame()
        {
            var url = resolver.UserBaseUrl() + "/v1/battle/game";
            return httpGateway.Get(url)
                .Select(response => response.ResponseCode == 204
                    ? Maybe<BattleGame>.Nothing
                    : BattleGameResponse.Deserialize(response.Body).ToGame().ToMaybe()).RethrowInvalidSession();
        }

        public IObservable<List<Question>> FindQuestions(string language, List<Category> categories)
        {
            var url = resolver.UserBaseUrl() + "/v1/battle/questions";
            var body = new FindQuestionsRequest(language, categories);

            return httpGateway.Post(url, body)
                .Select(response => BattleGameResponse.DeserializeQuestions(response.Body).ToQuestions()).RethrowInvalidSession();
        }
        
    }
    
    /// <summary>
    /// Body of FindQuestions. Its private fields are still serialized because JsonProperty opts
    /// them in.
    /// </summary>
    public class FindQuestionsRequest
    {
        [Newtonsoft.Json.JsonProperty("categories_id")] private List<string> categories;
        [Newtonsoft.Json.JsonProperty("language")] private string language;

        public FindQuestionsRequest(string language, List<Category> categories)
        {
            this.language = language;
            // Each category is sent as its enum member name, in the order given, under
            // categories_id.
            this.categories = categories.Select(category => category.ToString()).ToList();
        }
    }
}
