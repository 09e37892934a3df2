/*
 * Copies a category id and a score between the domain PlayerScore and the JSON keys category_id
 * and score. The mapping is one to one in both directions, and neither value is checked.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.BattleMode.Infraestructure.Response
{
    public class PlayerScoreResponse
    {
        [JsonProperty("category_id")] public string CategoryId;

        [JsonProperty("score")] public int Score;

        public PlayerScoreResponse()
        {
        }

        PlayerScoreResponse(string categoryId, int score)
        {
            CategoryId = categoryId;
            Score = score;
        }

        public static PlayerScoreResponse From(PlayerScore playerScore)
        {
            return new PlayerScoreResponse(playerScore.CategoryId, playerScore.Score);
        }

        public PlayerScore ToPlayerScore()
        {
            return new PlayerScore(CategoryId, Score);
        }
    }
}
