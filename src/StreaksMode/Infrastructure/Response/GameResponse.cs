/*
 * Parses the JSON game payload, which holds a goal, the current streak and the questions, and
 * converts it into a Game. ToGame turns each QuestionResponse into a shared Question and keeps the
 * server's order.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Garvotor.Fenix.StreaksMode.Infrastructure.Response
{
    public class GameResponse
    {
        [JsonProperty("goal")]
        public int Goal = default(int);
        
        [JsonProperty("streak")]
        public int Streak = default(int);
        
        [JsonProperty("questions")]
        public List<QuestionResponse> Questions = default(List<QuestionResponse>);

        public static GameResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<GameResponse>(json);
        }

        public Game ToGame()
        {
            // An absent or null questions field gives an empty list, so the Game is still built,
            // with zero questions.
            var questions = Questions == null
                ? new List<Shared.Core.Domain.Question>()
                : Questions.Select(questionResponse => questionResponse.ToQuestion()).ToList();

            return new Game(Goal, Streak, questions);
        }
    }
}
