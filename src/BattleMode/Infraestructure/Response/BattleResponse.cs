/*
 * Converts a battle game to and from its JSON shape. From copies a BattleGame field by field,
 * converting each team progress through TeamProgressResponse and each reward through
 * CrownRewardResponse, and it stores the remaining time as a count of seconds. ToGame reverses
 * these steps and rebuilds the end time from that count, measured from the current UTC clock. The
 * public parameterless constructor lets Newtonsoft.Json deserialize the type by filling the public
 * fields directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Domain;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Garvotor.Fenix.BattleMode.Infraestructure.Response
{
    public class BattleResponse
    {
        [JsonProperty("id")] public long Id;

        [JsonProperty("state")] public BattleState State;

        [JsonProperty("my_team_status")] public TeamStatus teamStatus;

        [JsonProperty("team_progress_a")] public TeamProgressResponse TeamProgressA;

        [JsonProperty("team_progress_b")] public TeamProgressResponse TeamProgressB;

        [JsonProperty("seconds_left")] public int SecondsLeft;
        
        [JsonProperty("battle_score_mode")] public BattleScoreMode BattleScoreMode;

        [JsonProperty("battle_mode")] public BattleMatchMode battleMatchMode;

        [JsonProperty("chances_by_player")] public int chancesByPlayer;
        
        /// <summary>
        /// The field starts as an empty list, so a rewards value that is missing or null in the
        /// JSON leaves this default in place. On serialization a null list is left out.
        /// </summary>
        [JsonProperty("rewards", NullValueHandling = NullValueHandling.Ignore)]
        public List<CrownRewardResponse> Rewards = new List<CrownRewardResponse>();

        public BattleResponse()
        {
        }
        
        private BattleResponse(long id, BattleState state, TeamStatus teamStatus, TeamProgressResponse teamProgressA, TeamProgressResponse teamProgressB, 
            int secondsLeft, BattleScoreMode battleScoreMode, BattleMatchMode battleMatchMode, List<CrownRewardResponse> rewards, int chancesByPlayer)
        {
            Id = id;
            State = state;
            TeamProgressA = teamProgressA;
            TeamProgressB = teamProgressB;
            SecondsLeft = secondsLeft;
            BattleScoreMode = battleScoreMode;
            this.battleMatchMode = battleMatchMode;
            this.teamStatus = teamStatus;
            Rewards = rewards;
            this.chancesByPlayer = chancesByPlayer;
        }

        public static BattleResponse From(BattleGame game)
        {
            var battleRewards = game.Rewards.Select(CrownRewardResponse.From).ToList();
            
            // SecondsLeft is a method on the game, so the stored value is a snapshot taken at the
            // moment From runs.
            return new BattleResponse(game.Id, game.State, game.TeamStatus, TeamProgressResponse.From(game.TeamProgressA), TeamProgressResponse.From(game.TeamProgressB),
                game.SecondsLeft(), game.BattleScoreMode, game.BattleMatchMode, battleRewards, game.ChancesByPlayer);
        }

        public BattleGame ToGame()
        {
            // The end moment is rebuilt relative to now: SecondsLeft 90 gives UtcNow plus 90
            // seconds, so time spent between serializing and calling ToGame is not subtracted.
            // TeamProgressA and TeamProgressB must be non-null here.
            return new BattleGame(Id, State, teamStatus, TeamProgressA.ToTeamProgress(), TeamProgressB.ToTeamProgress(),
                DateTime.UtcNow + TimeSpan.FromSeconds(SecondsLeft), BattleScoreMode, battleMatchMode, ToBattleRewards(), chancesByPlayer);
        }

        private List<BattleReward> ToBattleRewards()
        {
            var battleRewards = new List<BattleReward>();
            
            // Each reward becomes a Crowns reward with its Amount, and the type string is not
            // read. A null Rewards list yields an empty list.
            return Rewards != null ? Rewards.Select(response => new BattleReward(Currency.Crowns, response.Amount)).ToList() : battleRewards;
        }
    }
}
