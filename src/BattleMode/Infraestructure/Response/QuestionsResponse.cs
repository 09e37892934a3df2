/*
 * Maps the questions payload, a JSON object with a questions array, to and from lists of domain
 * Question. Every element goes through QuestionResponse. From builds an instance from domain
 * questions, and ToQuestions converts it back.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shared.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.BattleMode.Infraestructure.Response
{
    public class QuestionsResponse
    {
        [JsonProperty("questions")] 
        public List<QuestionResponse> Questions;

        public QuestionsResponse()
        {
        }

        private QuestionsResponse(List<Question> questions)
        {
            Questions = questions.Select(QuestionResponse.From).ToList();
        }

        public List<Question> ToQuestions()
        {
            // If the JSON had no questions key, Questions stays null and this throws. The order of
            // the entries is kept.
            return Questions.Select(response => response.ToBattleQuestion()).ToList();
        }

        public static QuestionsResponse From(List<Question> questions)
        {
            return new QuestionsResponse(questions);
        }
    }
}
