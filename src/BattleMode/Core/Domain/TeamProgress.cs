/*
 * Progress of one team: its players, categories won and questions guessed. It offers lookups for
 * the team's score in a category and for a player's membership and chances.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.BattleMode.Core.Domain {
    public class TeamProgress {
        public TeamProgress(string teamId, List<PlayerProgress> playersProgress, int categoriesWon, int questionsGuessed) {
            this.TeamId = teamId;
            this.PlayersProgress = playersProgress;
            this.CategoriesWon = categoriesWon;
            this.QuestionsGuessed = questionsGuessed;
        }
        
        public string TeamId { get; private set; }
        public List<PlayerProgress> PlayersProgress { get; private set; }
        public int CategoriesWon { get; private set; }
        public int QuestionsGuessed { get; private set; }

        /// <summary>
        /// Sums, over every player, the Score of each entry whose CategoryId equals the category's
        /// ToString name. Scores of 3 and 4 give 7, and a category with no entries gives 0.
        /// </summary>
        public int GetTotalScoreFor(Category category) {
            return PlayersProgress.Sum(progress => progress.PlayerScore.Where(score => score.CategoryId.Equals(category.ToString())).Sum(score => score.Score));
        }

        public bool HasPlayer(long playerId) {
            return PlayersProgress.Any(progress => progress.Player.Id == playerId);
        }

        /// <summary>
        /// First throws InvalidOperationException when the id is not on this team.
        /// </summary>
        public int GetChancesFor(long playerId) {
            return PlayersProgress.First(progress => progress.Player.Id == playerId).Chances;
        }
    }
}
