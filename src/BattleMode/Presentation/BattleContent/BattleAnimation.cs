/*
 * Describes how one category's scores move between two moments, for both the player's team and the
 * opponent team, and works out which team leads at each end. The second constructor builds the
 * object from two CategoryStatus values and rejects a pair that names different categories.
 * OriginTeam and DestinationTeam apply the same comparison to the origin scores and the
 * destination scores.
 */
using System;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.BattleMode.Presentation.BattleContent
{
    public class BattleAnimation
    {
        public BattleAnimation(Category category, int originPlayerScore, int originOpponentScore, int destinationPlayerScore, int destinationOpponentScore)
        {
            Category = category;
            OriginPlayerScore = originPlayerScore;
            OriginOpponentScore = originOpponentScore;
            DestinationPlayerScore = destinationPlayerScore;
            DestinationOpponentScore = destinationOpponentScore;
        }

        public BattleAnimation(CategoryStatus previousStatus, CategoryStatus newStatus)
        {
            if (previousStatus.Category != newStatus.Category)
            {
                // A plain Exception is thrown when the two statuses name different categories, so
                // a single animation always stays within one category.
                throw new Exception("Can't create animation between different categories");
            }

            Category = previousStatus.Category;
            OriginPlayerScore = previousStatus.PlayerTeamScore;
            OriginOpponentScore = previousStatus.OpponentTeamScore;
            DestinationPlayerScore = newStatus.PlayerTeamScore;
            DestinationOpponentScore = newStatus.OpponentTeamScore;
        }

        public Category Category { get; private set; }
        public int OriginPlayerScore { get; private set; }
        public int OriginOpponentScore { get; private set; }
        public int DestinationPlayerScore { get; private set; }
        public int DestinationOpponentScore { get; private set; }

        /// <summary>
        /// Returns the team that leads before the change: origin scores of 3 to 1 give PlayerTeam,
        /// 1 to 3 give OpponentTeam, and 2 to 2 give None.
        /// </summary>
        public Team OriginTeam()
        {
            if (OriginPlayerScore > OriginOpponentScore)
            {
                return Team.PlayerTeam;
            }

            if (OriginPlayerScore < OriginOpponentScore)
            {
                return Team.OpponentTeam;
            }

            return Team.None;
        }

        /// <summary>
        /// Applies the same rule to the destination scores. Comparing the result with OriginTeam
        /// shows a change of leader: 3 to 1 becoming 3 to 4 moves the lead from PlayerTeam to
        /// OpponentTeam.
        /// </summary>
        public Team DestinationTeam()
        {
            if (DestinationPlayerScore > DestinationOpponentScore)
            {
                return Team.PlayerTeam;
            }

            if (DestinationPlayerScore < DestinationOpponentScore)
            {
                return Team.OpponentTeam;
            }

            return Team.None;
        }
    }
}
