/*
 * Turns a BattleGame into an object that can be stored as JSON so battle state can be saved and
 * reloaded. From maps the team progress and rewards into their response types. ToGame does the
 * reverse: it turns progress back into domain objects and rebuilds each stored reward as a crown
 * BattleReward. The public parameterless constructor is what Newtonsoft.Json uses when reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Infraestructure.Response;
using Garvotor.Fenix.Inventory.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.BattleMode.Infraestructure
{
    public class BattleGamePersistible
    {
        [JsonProperty("id")]
        public long Id;
        [JsonProperty("state")]
        public BattleState State;
        [JsonProperty("my_team_status")]
        public TeamStatus teamStatus;
        [JsonProperty("team_progress_a")]
        public TeamProgressResponse TeamProgressA;
        [JsonProperty("team_progress_b")]
        public TeamProgressResponse TeamProgressB;
        [JsonProperty("finish_time")]
        public DateTime FinishTime;
        [JsonProperty("battle_score_mode")]
        public BattleScoreMode BattleScoreMode;
        [JsonProperty("battle_mode")]
        public BattleMatchMode battleMatchMode;
        /// <summary>
        /// NullValueHandling.Ignore leaves out a null list when writing and skips a JSON null when
        /// reading, so the empty-list initializer stays in place in that case.
        /// </summary>
        [JsonProperty("rewards", NullValueHandling = NullValueHandling.Ignore)]
        public List<CrownRewardResponse> Rewards = new List<CrownRewardResponse>();
        [JsonProperty("chances_by_player")]
        public int chancesByPlayer;

        public BattleGamePersistible()
        {
        }

        private BattleGamePersistible(long id, BattleState state, TeamStatus teamStatus, TeamProgressResponse teamProgressA, TeamProgressResponse teamProgressB, DateTime finishTime, BattleScoreMode battleScoreMode, BattleMatchMode battleMatchMode, List<CrownRewardResponse> rewards, int chancesByPlayer)
        {
            Id = id;
            State = state;
            TeamProgressA = teamProgressA;
            TeamProgressB = teamProgressB;
            FinishTime = finishTime;
            BattleScoreMode = battleScoreMode;
            this.battleMatchMode = battleMatchMode;
            this.teamStatus = teamStatus;
            Rewards = rewards;
            this.chancesByPlayer = chancesByPlayer;
        }

        public static BattleGamePersistible From(BattleGame game)
        {
            // game.Rewards must not be null here, or Select throws. The order of the rewards is
            // kept.
            var rewards = game.Rewards.Select(CrownRewardResponse.From).ToList();
            return new BattleGamePersistible(game.Id, game.State, game.TeamStatus, TeamProgressResponse.From(game.TeamProgressA), TeamProgressResponse.From(game.TeamProgressB), game.FinishTime, game.BattleScoreMode, game.BattleMatchMode, rewards, game.ChancesByPlayer);
        }

        public BattleGame ToGame()
        {
            // TeamProgressA and TeamProgressB must be present in the stored JSON; if either is
            // missing, its field stays null and this line throws.
            return new BattleGame(Id, State, teamStatus, TeamProgressA.ToTeamProgress(), TeamProgressB.ToTeamProgress(), FinishTime, BattleScoreMode, battleMatchMode, ToBattleRewards(), chancesByPlayer);
        }

        /// <summary>
        /// Only Amount is read from each stored reward, and the currency is always Crowns. For
        /// example, stored amounts 3 and 5 become two Crowns rewards of 3 and 5. A null Rewards
        /// gives back a new empty list.
        /// </summary>
        private List<BattleReward> ToBattleRewards()
        {
            List<BattleReward> battleRewards = new List<BattleReward>();
            return Rewards!=null ?
                Rewards.Select(response => new BattleReward(Currency.Crowns, response.Amount)).ToList()
                : battleRewards;
        }
    }
}
