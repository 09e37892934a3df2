/*
 * One player's profile, remaining chances and per-category scores. The score list is kept by
 * reference, so later changes to it show up in TeamProgress totals.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core;

namespace Garvotor.Fenix.BattleMode.Core.Domain {
    public class PlayerProgress {
        public PlayerProgress(UserProfile player, int chances, List<PlayerScore> playerScore) {
            this.Player = player;
            this.Chances = chances;
            this.PlayerScore = playerScore;
        }

        public UserProfile Player { get; private set; }
        public int Chances { get; private set; }
        public List<PlayerScore> PlayerScore { get; private set; }
    }
}
