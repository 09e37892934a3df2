/*
 * Reframes a battle's two teams around one player. Create decides which team holds that player and
 * which is the opponent, and every getter answers from that side. Profiles come back as Maybe
 * where a slot may be empty, and chance getters give 0 for a missing player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;
namespace Garvotor.Fenix.BattleMode.Core.Domain {
    public class BattleProgress {
        private readonly long playerId;
        private readonly TeamProgress playerTeam;
        private readonly TeamProgress opponentTeam;

        /// <summary>
        /// Taken from each team's CategoriesWon. This differs from GetPlayerTeamTotalScore, which
        /// sums the points scored in every category.
        /// </summary>
        public int PlayerTeamScore { get; private set; }
        public int OpponentTeamScore { get; private set; }
        public TeamStatus TeamStatus { get; private set; }

        private BattleProgress(TeamProgress playerTeam, TeamProgress opponentTeam,
            TeamStatus teamStatus, long playerId) {
            this.playerId = playerId;
            this.playerTeam = playerTeam;
            this.opponentTeam = opponentTeam;
            this.PlayerTeamScore = playerTeam.CategoriesWon;
            this.OpponentTeamScore = opponentTeam.CategoriesWon;
            this.TeamStatus = teamStatus;
        }

        /// <summary>
        /// Both HasPlayer checks give the same answer, so the two teams always differ. If neither
        /// team holds the id, team B becomes the player team. GetPlayer, GetCurrentPlayerChances
        /// and PlayerHasChances then throw InvalidOperationException from First.
        /// </summary>
        public static BattleProgress Create(TeamProgress teamProgressA, TeamProgress teamProgressB, long playerId,
            TeamStatus teamStatus) {
            TeamProgress playerTeam = teamProgressA.HasPlayer(playerId) ? teamProgressA : teamProgressB;
            TeamProgress opponentTeam = teamProgressA.HasPlayer(playerId) ? teamProgressB : teamProgressA;
            return new BattleProgress(playerTeam, opponentTeam, teamStatus, playerId);
        }

        public int GetPlayerTeamScore(Category category) {
            return playerTeam.GetTotalScoreFor(category);
        }

        public int GetPlayerTeamTotalScore() {
            // Adds GetPlayerTeamScore over every Category value. For example, 3 and 5 in two
            // categories and 0 elsewhere give 8.
            return EnumEx.GetValues<Category>().Sum(cat => GetPlayerTeamScore(cat));
        }

        public int GetOpponentTeamScore(Category category) {
            return opponentTeam.GetTotalScoreFor(category);
        }

        public int GetOpponentTeamTotalScore() {
            return EnumEx.GetValues<Category>().Sum(cat => GetOpponentTeamScore(cat));
        }

        /// <summary>
        /// With no teammate, this returns Nothing and GetPartnerChances returns 0.
        /// </summary>
        public Maybe<UserProfile> GetPartner() {
            return GetPartnerProgress()
                .SelectOrElse(playerProgress => playerProgress.Player.ToMaybe(),
                    () => Maybe<UserProfile>.Nothing);
        }

        public int GetPartnerChances() {
            return GetPartnerProgress().SelectOrElse(progress => progress.Chances,
                () => 0);
        }

        /// <summary>
        /// Opponents keep the order of PlayersProgress: index 0 is the first one, and an empty
        /// opponent team gives Nothing.
        /// </summary>
        public Maybe<UserProfile> GetFirstOpponent() {
            var playersProgress = opponentTeam.PlayersProgress;
            return playersProgress.Count == 0
                ? Maybe<UserProfile>.Nothing
                : playersProgress[0].Player.ToMaybe();
        }

        public int GetFirstOpponentChances() {
            List<PlayerProgress> playersProgress = opponentTeam.PlayersProgress;
            return playersProgress.Count == 0 ? 0 : playersProgress[0].Chances;
        }

        /// <summary>
        /// Needs at least two opponent entries. With one or none, this gives Nothing and
        /// GetSecondOpponentChances gives 0.
        /// </summary>
        public Maybe<UserProfile> GetSecondOpponent() {
            var playersProgress = opponentTeam.PlayersProgress;
            return playersProgress.Count < 2
                ? Maybe<UserProfile>.Nothing
                : playersProgress[1].Player.ToMaybe();
        }

        public int GetSecondOpponentChances() {
            List<PlayerProgress> playersProgress = opponentTeam.PlayersProgress;
            return playersProgress.Count < 2 ? 0 : playersProgress[1].Chances;
        }

        public UserProfile GetPlayer() {
            return GetPlayerProgress().Player;
        }

        public int GetCurrentPlayerChances() {
            return GetPlayerProgress().Chances;
        }

        public bool HasATeamWithTwoPlayers() {
            return playerTeam.PlayersProgress.Count > 1 || opponentTeam.PlayersProgress.Count > 1;
        }

        public bool PlayerHasChances() {
            return GetPlayerProgress().Chances > 0;
        }

        public bool HasOpponent() {
            return opponentTeam.PlayersProgress.Count > 0;
        }

        /// <summary>
        /// Strictly greater, so a tie in the category does not count as winning.
        /// </summary>
        public bool IsPlayerWinning(Category category) {
            int playerScore = GetPlayerTeamScore(category);
            int opponentScore = GetOpponentTeamScore(category);
            return playerScore > opponentScore;
        }

        private PlayerProgress GetPlayerProgress() {
            return playerTeam.PlayersProgress.First(progress => progress.Player.Id == playerId);
        }

        /// <summary>
        /// Takes the first entry in the player's team whose id is not the player's, so with several
        /// teammates only the first listed one is seen.
        /// </summary>
        private Maybe<PlayerProgress> GetPartnerProgress() {
            return playerTeam.PlayersProgress.FirstMaybe(progress => progress.Player.Id != playerId);
        }
    }
}
