/*
 * Holds one player's battle progress in JSON form: the player as an OpponentResponse, the number
 * of chances, and a list of scores by category. From converts the domain PlayerProgress and maps
 * each score through PlayerScoreResponse. ToPlayerProgress builds the domain object back the same
 * way, through ToPlayerScore.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Infrastructure.Response;
using Newtonsoft.Json;

namespace Garvotor.Fenix.BattleMode.Infraestructure.Response
{
    public class PlayerProgressResponse
    {
        [JsonProperty("player")] public OpponentResponse Player;

        [JsonProperty("chances")] public int Chances;

        [JsonProperty("score_by_categories")] public List<PlayerScoreResponse> PlayerScore;

        public PlayerProgressResponse()
        {
        }

        PlayerProgressResponse(OpponentResponse opponentResponse, int chances, List<PlayerScoreResponse> playerScore)
        {
            Player = opponentResponse;
            Chances = chances;
            PlayerScore = playerScore;
        }

        public static PlayerProgressResponse From(PlayerProgress playerProgress)
        {
            var playerScores = playerProgress.PlayerScore.Select(PlayerScoreResponse.From).ToList();
            return new PlayerProgressResponse(OpponentResponse.From(playerProgress.Player), playerProgress.Chances,
                playerScores);
        }

        public PlayerProgress ToPlayerProgress()
        {
            var playerScores = PlayerScore.Select(response => response.ToPlayerScore()).ToList();
            // This takes the Value of the player's profile, so the player data must yield a
            // profile. PlayerScore must also be non-null, because Select on a null list throws.
            return new PlayerProgress(Player.GetUserProfile().Value, Chances, playerScores);
        }
    }
}
