/*
 * Carries a quiz question in JSON form and converts it to and from the shared Question type. The
 * category travels as its enum name and the correct answer as the integer from ToIndex.
 * ToBattleQuestion turns these back into domain values with ToEnum and ToAnswerOrdinal, so the two
 * pairs of conversions must stay in step.
 */
using System.Collections.Generic;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Garvotor.Fenix.BattleMode.Infraestructure.Response
{
    public class QuestionResponse
    {
        [JsonProperty("id")] public long Id;

        [JsonProperty("text")] public string Text;

        [JsonProperty("category")] public string Category;

        [JsonProperty("answers")] public List<string> Answers;

        [JsonProperty("correct")] public int Correct;


        public QuestionResponse()
        {
        }

        private QuestionResponse(long id, string text, Shared.Core.Domain.Category category, List<string> answers, int correct)
        {
            Id = id;
            Text = text;
            // Category.ToString gives the enum member name, which is the string that
            // ToBattleQuestion later passes to ToEnum. Renaming an enum member therefore affects
            // questions already stored under the old name.
            Category = category.ToString();
            Answers = answers;
            Correct = correct;
        }

        public Shared.Core.Domain.Question ToBattleQuestion()
        {
            var category = Category.ToEnum<Shared.Core.Domain.Category>();
            return new Shared.Core.Domain.Question(Id, Text, Answers, Correct.ToAnswerOrdinal(), category);
        }

        public static QuestionResponse From(Shared.Core.Domain.Question question)
        {
            return new QuestionResponse(question.Id, question.Statement, question.Category, question.Answers,
                question.CorrectAnswer.ToIndex());
        }
    }
}
