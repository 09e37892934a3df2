/*
 * Static helpers that parse HTTP bodies with Newtonsoft.Json. Deserialize reads the body directly
 * as a BattleResponse, so the Battle wrapper field is not used by it. DeserializeQuestions reads a
 * QuestionsResponse.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.BattleMode.Infraestructure.Response
{
    public class BattleGameResponse
    {
        [JsonProperty("battle")]
        public BattleResponse Battle;

        public BattleGameResponse()
        {
        }

        public static BattleResponse Deserialize(string body)
        {
            return JsonConvert.DeserializeObject<BattleResponse>(body);
        }

        public static QuestionsResponse DeserializeQuestions(string body)
        {
            return JsonConvert.DeserializeObject<QuestionsResponse>(body);
        }
    }
}
