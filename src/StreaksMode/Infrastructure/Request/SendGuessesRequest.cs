/*
 * JSON body for sending guesses: a language code, one entry per guess and optional consumables.
 * Newtonsoft serializes the private fields because each one carries JsonProperty. Time-up guesses
 * go out with guess_index -1.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Garvotor.Fenix.PowerUps.Infraestructure.Request;
using Newtonsoft.Json;

namespace Garvotor.Fenix.StreaksMode.Infrastructure.Request
{
    public class SendGuessesRequest
    {
        [JsonProperty("language")]
        private string language;

        [JsonProperty("guesses")]
        private List<AnswerRequest> answers;

        /// <summary>
        /// The constructor never sets this field. It stays null and is left out of the JSON unless
        /// a caller assigns it.
        /// </summary>
        [JsonProperty("consumables", NullValueHandling = NullValueHandling.Ignore)]
        public ConsumablesRequest consumables;
        
        public SendGuessesRequest(string languageCode, IEnumerable<PlayerGuess> gueses)
        {
            language = languageCode;
            // Every guess is sent, with second_chance_used set from AnotherChanceUsed.
            answers = gueses.Select(entry => new AnswerRequest(entry.QuestionId,
                                                               entry.AnotherChanceUsed,
                                                               entry.AnswerIndex))
                            .ToList();
        }
    }

    /// <summary>
    /// One guess as sent to the server. Its values are fixed at construction and reach the outside
    /// only through serialization.
    /// </summary>
    internal class AnswerRequest
    {
        [JsonProperty("question_id")]
        private long questionId;

        [JsonProperty("second_chance_used")]
        private bool secondChanceUsed;

        [JsonProperty("guess_index")]
        private int index;

        public AnswerRequest(long questionId, bool secondChanceUsed, int index)
        {
            this.questionId = questionId;
            this.secondChanceUsed = secondChanceUsed;
            this.index = index;
        }
    }
}
