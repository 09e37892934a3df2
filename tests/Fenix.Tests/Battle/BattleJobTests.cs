/*
 * Tests the duel mode from the home button through the lobby, the board, a streak and the end
 * results, checking the screen text, the lives held in the local inventory and the server's stored
 * battles and users. Lobby and Duel build the common path, and the streak helpers from
 * StreaksJobTests answer questions and strip the screen down to plain text. Each test keeps its
 * game in a field so that the teardown can close the battle screen and quit even after an
 * assertion fails. Quit sets the field back to null, so it can be called both inside a test and
 * again in the teardown.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.RemoteConfig;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Tests.Streaks;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Battle
{
    /// <summary>
    /// The battle (duel) jobs played from the start on the text screen against the server stand-in
    /// (ten chances a player; a duel waits for its opponent).
    /// </summary>
    public class BattleJobTests
    {
        /// <summary>
        /// The running game, which the teardown closes.
        /// </summary>
        private Game game;
        /// <summary>
        /// The home screen returned by the sign-up, replaced by later home screens in some tests.
        /// </summary>
        private string home;

        [TearDown]
        public void End() => Quit();

        /// <summary>Leaves the battle screen first, as its polling outlives a quit in this process.</summary>
        private void Quit()
        {
            // Quit only presses close when the close button is on screen, and clearing the field
            // makes the teardown's second call do nothing.
            if (game != null && game.Screen.Contains("BattleModeScreen(Clone)/closeButton"))
                game.Do("tap BattleModeScreen(Clone)/closeButton");
            game?.Quit();
            game = null;
        }

        /// <summary>
        /// Lives are read from the in-process inventory, so a change shows without any screen.
        /// </summary>
        private static int Lives => InfrastructureFactory.InventoryService().Get(Currency.Lives);

        private string Lobby(string email = null)
        {
            game = Game.Start();
            home = game.SignUp(email ?? Game.NewEmail());
            game.Do("tap battleButtonWidget/BattleButton");
            // The wait lets the lobby open with its rules popup.
            return game.Do("wait 2");
        }

        private string Duel(string email = null)
        {
            Lobby(email);
            game.Do("tap PopUpBattleModeRules(Clone)/closeButton");
            game.Do("tap unityLobbyWidget/playButton");
            // The wait gives the duel time to start and the board to fill.
            return game.Do("wait 3");
        }

        [Test]
        public void TheHomeButtonStartsADuelAndThenResumesIt()
        {
            Duel();
            // Before any duel, the home button offered to start one.
            StringAssert.Contains("battleButtonWidget/StatusButton: TID_start", home);
            game.Do("tap BattleModeScreen(Clone)/closeButton");
            home = game.Do("wait 2");
            StringAssert.Contains("battleButtonWidget/StatusButton: TID_tournament_resume", home);
            var board = StreaksJobTests.Plain(game.Do("tap battleButtonWidget/BattleButton"));
            StringAssert.Contains("player1/playerChances: 10", board);
            // A resumed duel goes straight to the board without the rules popup.
            StringAssert.DoesNotContain("PopUpBattleModeRules(Clone)/closeButton", board);
        }

        [Test]
        public void TheLobbyShowsTheRulesAndStartsADuelForALife()
        {
            var lobby = Lobby();
            StringAssert.Contains("PopUpBattleModeRules(Clone)/chancesText: TID_tower_duel_rule_01 10", lobby);
            // Lives are read before play so that spending one can be checked, for example 3 before
            // and 2 after.
            var lives = Lives;
            game.Do("tap PopUpBattleModeRules(Clone)/closeButton");
            StringAssert.Contains("PopUpBattleModeRules(Clone)/closeButton", game.Do("tap BattleModeScreen(Clone)/rulesButton"));
            game.Do("tap PopUpBattleModeRules(Clone)/closeButton");
            game.Do("tap unityLobbyWidget/playButton");
            game.Do("wait 3");
            Assert.AreEqual(lives - 1, Lives);
        }

        [Test]
        public void WithNoLifeTheLobbyOffersLives()
        {
            game = Game.Start();
            var email = Game.NewEmail();
            game.SignUp(email);
            StreaksJobTests.TakeAllLives(email);
            // Home shown again syncs the inventory.
            game.Do("tap nestedStreaksModeButton/button");
            game.Do("tap PopUpTriviathlonRules(Clone)/closeButton");
            game.Do("tap goBackButton");
            game.Do("tap battleButtonWidget/BattleButton");
            game.Do("tap PopUpBattleModeRules(Clone)/closeButton");
            var screen = game.Do("tap unityLobbyWidget/playButton");
            StringAssert.Contains("PopUpOutOfLives", screen);
            // With no lives, play shows the offer and no board.
            StringAssert.DoesNotContain("player1/playerName: ", screen);
        }

        [Test]
        public void TheBoardShowsThePlayersTheirChancesAndTheCategories()
        {
            var board = StreaksJobTests.Plain(Duel());
            StringAssert.Contains("player1/playerChances: 10", board);
            // Only the player's own slot is filled, and the slot for a later player reads as
            // waiting.
            StringAssert.Contains("player3/playerName: TID_waiting", board);
            StringAssert.Contains("categoryButtons5/myScoreNumber: 0", board);
            StringAssert.Contains("flyingPhrases/label: TID_select_category", board);
        }

        [Test]
        public void AStreakInACategoryIsSentAndTheBoardUpdates()
        {
            Duel();
            game.Do("tap categoryButtons0/button");
            game.Do("tap proceedButton");
            // One right answer followed by a wrong one ends the streak with a score of 1 and uses
            // one chance, so 10 becomes 9.
            StreaksJobTests.Answer(game, true);
            var screen = StreaksJobTests.Answer(game, false);
            // The offer of another chance does not always appear, and when it does it is declined.
            if (screen.Contains("AnotherChancePopUp(Clone)/closeButton"))
                game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            var board = StreaksJobTests.Plain(game.Do("wait 5"));
            StringAssert.Contains("player1/playerChances: 9", board);
            StringAssert.Contains("categoryButtons0/myScoreNumber: 1", board);
        }

        /// <summary>A streak of one right answer in the category, then a miss, the other chance declined.</summary>
        private void PlayOneRight(int category)
        {
            game.Do("tap categoryButtons" + category + "/button");
            game.Do("tap proceedButton");
            StreaksJobTests.Answer(game, true);
            if (StreaksJobTests.Answer(game, false).Contains("AnotherChancePopUp(Clone)/closeButton"))
                game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            game.Do("wait 5");
        }

        [Test]
        public void AFinishedDuelShowsItsResultsAndClaimsTheCrowns()
        {
            // Another player's duel is started and left first, so the second player's duel has
            // that player as opponent.
            Duel();
            Quit();
            var email = Game.NewEmail();
            Duel(email);
            // One right answer in each of two categories gives the score of 2 checked in the
            // results.
            PlayOneRight(1);
            PlayOneRight(2);
            lock (GameServer.Store.Gate)
                GameServer.Store.Battles.Single(b => b.Players.Any(p => p.User.Email == email)).Ends = GameServer.Store.Now;
            // The long wait gives the client time to notice the end and show the results.
            var results = StreaksJobTests.Plain(game.Do("wait 12"));
            StringAssert.Contains("PopupEndOfBattle(Clone)/title: TID_BINGO_YOU_WON", results);
            StringAssert.Contains("PopupEndOfBattle(Clone)/singles/ourScore: 2", results);
            StringAssert.Contains("PopupEndOfBattle(Clone)/rewards/crowns: 5", results);
            lock (GameServer.Store.Gate)
                Assert.AreEqual(5, GameServer.Store.Users.Values.Single(u => u.Email == email).Points);

            var lobby = game.Do("tap playAgainButton");
            StringAssert.Contains("unityLobbyWidget/playButton", lobby);
            StringAssert.DoesNotContain("PopupEndOfBattle(Clone)/closeButton", lobby);
            home = game.Do("tap BattleModeScreen(Clone)/closeButton");
            StringAssert.Contains("battleButtonWidget/StatusButton: TID_start", home);
        }

        [Test]
        public void AQuestionLeftMidwayIsSentAsWrongOnResuming()
        {
            // The remote config default turns on the rule that a question left unanswered counts
            // as wrong, and the finally block turns it off again for the other tests.
            FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object> {{"duel_battle_anticheat_questions", true}});
            try
            {
                Duel();
                game.Do("tap categoryButtons0/button");
                StringAssert.Contains("questionWidget/statement", game.Do("tap proceedButton"));
                // The game quits while a question is on screen and unanswered.
                game.Quit();

                game = Game.Start(keepPlayerPrefs: true);
                var board = game.Do("tap battleButtonWidget/BattleButton");
                // On resuming, the left question is sent as wrong, which uses a chance and adds
                // nothing to the category's score.
                board = StreaksJobTests.Plain(game.Do("wait 3"));
                StringAssert.Contains("player1/playerChances: 9", board);
                StringAssert.Contains("categoryButtons0/myScoreNumber: 0", board);
            }
            finally
            {
                FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object> {{"duel_battle_anticheat_questions", false}});
            }
        }
    }
}
