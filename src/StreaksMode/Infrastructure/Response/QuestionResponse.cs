/*
 * Converts one question from the JSON payload into the shared Question domain type. The category
 * name is parsed into the Category enum, the correct value is turned into an answer ordinal, and
 * the id, text and answers are passed on as received.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.StreaksMode.Infrastructure.Response
{
    public class QuestionResponse
    {
        [JsonProperty("id")] public long Id;

        [JsonProperty("text")] public string Text;

        [JsonProperty("category")] public string Category;

        [JsonProperty("answers")] public List<string> Answers;

        [JsonProperty("correct")] public int Correct;

        public Shared.Core.Domain.Question ToQuestion()
        {
            var category = Category.ToEnum<Shared.Core.Domain.Category>();

            return new Shared.Core.Domain.Question(Id, Text, Answers, Correct.ToAnswerOrdinal(), category);
        }
    }
}
