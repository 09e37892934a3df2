/*
 * Serializes one BattleAnswer as question_id plus answer_index. The private constructor means
 * instances come only from ToRequest, which SendGuessesRequest applies to each answer.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.BattleMode.Infraestructure.Request
{
    public class BattleAnswerRequest
    {
        [JsonProperty("question_id")] private long questionId;

        [JsonProperty("answer_index")] private int index;

        private BattleAnswerRequest(long questionId, int index)
        {
            this.questionId = questionId;
            this.index = index;
        }

        public static BattleAnswerRequest ToRequest(BattleAnswer answer)
        {
            return new BattleAnswerRequest(answer.QuestionId, answer.AnswerIndex);
        }
    }
}
