/*
 * Checks how a battle fetched from the server is kept locally and read from the player's own team.
 * A fake server in CoreWorld answers GET /v1/battle/game with JSON built from Battle and Player.
 * RefreshBattle fetches and caches it, GetCachedBattle reads the cache, and a later null reply
 * empties it.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core.Domain;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Core
{
    [TestFixture]
    public class BattleTests
    {
        /// <summary>
        /// Builds one player's progress JSON with id, a username of 'p' plus the id (p5 for 5),
        /// chances left and per-category scores.
        /// </summary>
        private static string Player(int id, int chances, string scores) =>
            "{'player':{'id':" + id + ",'username':'p" + id + "'},'chances':" + chances + ",'score_by_categories':[" + scores + "]}";

        /// <summary>
        /// Start of the battle JSON up to team a's player list, left open so each test appends the
        /// players and team b.
        /// </summary>
        private const string Battle = "{'id':30,'state':'ACTIVE','my_team_status':'NO_RESULT','seconds_left':90," +
            "'battle_score_mode':'STREAK','battle_mode':'CLAN','chances_by_player':3,'rewards':[{'type':'crowns','quantity':6}]," +
            "'team_progress_a':{'team_id':'a','categories_won':1,'questions_guessed':7,'players_progress':[";

        [Test]
        public void ARefreshedBattleIsKeptLocallyAndReadFromMySideUntilTheServerHasNoneLeft()
        {
            var world = new CoreWorld();
            // Team a holds player 5 and team b holds players 1 and 2, so with player 1 (the id
            // given to GetProgress) team b reads as my team.
            world.Server.Reply("GET", "/v1/battle/game", Battle +
                Player(5, 2, "{'category_id':'History','score':4},{'category_id':'Arts','score':3}") + "]}," +
                "'team_progress_b':{'team_id':'b','categories_won':2,'questions_guessed':9,'players_progress':[" +
                Player(1, 1, "{'category_id':'History','score':2},{'category_id':'Science','score':5}") + "," +
                Player(2, 3, "{'category_id':'History','score':1}") + "]}}");

            CoreWorld.Run(world.Actions.RefreshBattle().Execute());

            var battle = world.Actions.GetCachedBattle().Execute().Value;
            var progress = battle.GetProgress(1);
            Assert.That((battle.Id, battle.IsActive(), battle.BattleMatchMode, battle.ChancesByPlayer),
                Is.EqualTo((30L, true, BattleMatchMode.CLAN, 3)));
            // seconds_left is 90 when fetched; the range allows for time passing before it is
            // read.
            Assert.That(battle.SecondsLeft(), Is.InRange(85, 90));
            Assert.That(battle.Rewards, Is.EqualTo(new[] {new BattleReward(Currency.Crowns, 6)}));
            // Team scores are categories won: 2 for team b (mine), 1 for team a.
            Assert.That((progress.PlayerTeamScore, progress.OpponentTeamScore), Is.EqualTo((2, 1)));
            // History: my team 2 + 1 = 3 against the opponents' 4.
            Assert.That((progress.GetPlayerTeamScore(Category.History), progress.GetOpponentTeamScore(Category.History)),
                Is.EqualTo((3, 4)));
            // Totals: 2 + 5 + 1 = 8 for my team, 4 + 3 = 7 for the other.
            Assert.That((progress.GetPlayerTeamTotalScore(), progress.GetOpponentTeamTotalScore()), Is.EqualTo((8, 7)));
            // History is lost 3 to 4; Science is won, since only my team scored in it.
            Assert.That((progress.IsPlayerWinning(Category.History), progress.IsPlayerWinning(Category.Science)),
                Is.EqualTo((false, true)));
            // Player 1 has 1 chance left; the partner is player 2 with 3.
            Assert.That((progress.GetCurrentPlayerChances(), progress.GetPartner().Value.Id, progress.GetPartnerChances()),
                Is.EqualTo((1, 2L, 3)));
            Assert.That(progress.GetFirstOpponent().Value.Id, Is.EqualTo(5));

            // With a null reply the refresh finds no battle and the cached one is dropped.
            world.Server.Reply("GET", "/v1/battle/game", null);
            CoreWorld.Run(world.Actions.RefreshBattle().Execute());
            Assert.That(world.Actions.GetCachedBattle().Execute().HasValue, Is.False);
        }
    }
}
