/*
 * Carries one team's battle progress in JSON form: the team id, each player's progress, the number
 * of categories won and the number of questions guessed. From maps the domain TeamProgress and
 * converts each player through PlayerProgressResponse. ToTeamProgress maps the data back.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.BattleMode.Infraestructure.Response
{
    public class TeamProgressResponse
    {
        [JsonProperty("team_id")] public string TeamId;

        [JsonProperty("players_progress")] public List<PlayerProgressResponse> PlayerProgress;

        [JsonProperty("categories_won")] public int CategoriesWon;

        [JsonProperty("questions_guessed")] public int QuestionsGuessed;

        public TeamProgressResponse()
        {
        }

        /// <summary>
        /// The questionsWon argument is stored in QuestionsGuessed.
        /// </summary>
        TeamProgressResponse(string teamId, List<PlayerProgressResponse> playerProgress, int categoriesWon, int questionsWon)
        {
            TeamId = teamId;
            PlayerProgress = playerProgress;
            CategoriesWon = categoriesWon;
            QuestionsGuessed = questionsWon;
        }

        public static TeamProgressResponse From(TeamProgress teamProgress)
        {
            var playersProgress = teamProgress.PlayersProgress.Select(PlayerProgressResponse.From).ToList();
            return new TeamProgressResponse(teamProgress.TeamId, playersProgress, teamProgress.CategoriesWon, teamProgress.QuestionsGuessed);
        }

        public TeamProgress ToTeamProgress()
        {
            // A team read without a players_progress list becomes a placeholder with id "0", no
            // players and zero counts. TeamId, CategoriesWon and QuestionsGuessed are dropped even
            // when they are present.
            if (PlayerProgress == null)
            {
                return new TeamProgress("0", new List<PlayerProgress>(), 0, 0);
            }

            var playerProgressList = PlayerProgress.Select(response => response.ToPlayerProgress()).ToList();
            return new TeamProgress(TeamId, playerProgressList, CategoriesWon, QuestionsGuessed);
        }
    }
}
