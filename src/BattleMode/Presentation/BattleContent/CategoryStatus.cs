/*
 * Holds one category's scores for the player's team and the opponent team, used to detect changes
 * and pick tower ownership. OwningTeam returns the strictly higher scorer, or Team.None on any
 * tie, including 0–0. Equals compares all three fields and reads other's members, so it expects a
 * non-null argument.
 */
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.BattleMode.Presentation.BattleContent
{
    public class CategoryStatus
    {
        public CategoryStatus(Category category, int playerTeamScore, int opponentTeamScore)
        {
            Category = category;
            PlayerTeamScore = playerTeamScore;
            OpponentTeamScore = opponentTeamScore;
        }

        public Category Category { get; private set; }
        public int PlayerTeamScore { get; private set; }
        public int OpponentTeamScore { get; private set; }

        public Team OwningTeam()
        {
            if (PlayerTeamScore > OpponentTeamScore)
            {
                return Team.PlayerTeam;
            }

            if (PlayerTeamScore < OpponentTeamScore)
            {
                return Team.OpponentTeam;
            }

            return Team.None;
        }

        public bool Equals(CategoryStatus other)
        {
            return Category == other.Category && PlayerTeamScore == other.PlayerTeamScore && OpponentTeamScore == other.OpponentTeamScore;
        }
    }
}
