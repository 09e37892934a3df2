/*
 * Holds the questions behind one category. These are the main question, a power-up alternative, a
 * second-chance question that is used only when the spin allows it, and a backup that replaces an
 * image question. The last two keep null when the JSON holds null.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Response
{
    public class StepQuestionsResponse
    {
        [JsonProperty("question")]
        public QuestionResponse Question;
        
        [JsonProperty("powerup_question")]
        public QuestionResponse PowerUpQuestion;
        
        [JsonProperty("second_chance_question", NullValueHandling = NullValueHandling.Ignore)]
        public QuestionResponse SecondChanceQuestion;
        
        [JsonProperty("backup_question", NullValueHandling = NullValueHandling.Ignore)]
        public QuestionResponse BackUpQuestion;

        public StepQuestionsResponse()
        {
        }
    }
}
