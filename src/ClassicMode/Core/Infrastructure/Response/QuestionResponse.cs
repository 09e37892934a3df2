/*
 * Holds one question as the server sends it. CorrectAnswer is an integer that is later turned into
 * an AnswerOrdinal, and Category is a string parsed into the Category enum. A MediaType of "IMAGE"
 * makes GameResponse use the step's backup question instead.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Response
{
    public class QuestionResponse
    {
        [JsonProperty("id")]
        public long Id;
        [JsonProperty("text")]
        public string Text;
        [JsonProperty("answers")]
        public List<string> Answers;
        [JsonProperty("correct_answer")]
        public int CorrectAnswer;
        [JsonProperty("category")]
        public string Category;
        [JsonProperty("media_type")]
        public string MediaType;

        public QuestionResponse()
        {
        }
    }
}
