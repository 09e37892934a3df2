/*
 * Plays classic turns end to end through the UI and checks both the screens and the server's
 * record: starting a random game, filling the crown bar, resuming after a restart, and what right,
 * wrong and timed-out answers lead to. The Play helpers chain the taps of a turn. ServerGame
 * returns the newest game the signed-in player is in, read under the store's Gate.
 */
using System.Linq;
using Garvotor.Fenix.Shared.Core.Factories;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Classic
{
    public class TurnTests : ClassicTest
    {
        [Test]
        public void ARandomGameFromHomeOpensTheBoardInMyTurnAndTheSpinLeadsToTheQuestion()
        {
            var game = Play.Player();
            var board = game.CreateRandomGame();
            var question = game.SpinToQuestion();
            var server = game.ServerGame();
            // A new game opens at round 1 of 25 with the spin button active.
            StringAssert.Contains("roundNumber 1/25", board);
            StringAssert.Contains("spinText active=spin", board);
            Assert.IsTrue(server.IsRandom);
            StringAssert.Contains("questionWidget/statement: " + server.Spin[0].Question.Text, question);
        }

        [Test]
        public void AFullCrownBarOpensTheCharacterPickerAndThePickedCharactersCrownQuestion()
        {
            var game = Play.Player();
            game.CreateRandomGame();
            // Each right answer adds one charge, and three fill the bar from empty, so the picker
            // shows after the third.
            game.PlayRight();
            game.PlayRight();
            game.PlayRight();
            var picker = game.Do("wait 3");
            // categories0 picks the first character; the question it brings must be one of the
            // step's questions on the server.
            game.Do("tap categories0.button");
            var question = game.Do("tap CharacterSelectorPopUp(Clone)/playButton");
            var server = game.ServerGame();
            StringAssert.Contains("CharacterSelectorPopUp(Clone)/categories5.button", picker);
            Assert.AreEqual("CROWN", server.SpinType);
            // The statement on screen is looked for among every question of the spin, since the
            // picked character decides which one is asked.
            CollectionAssert.Contains(server.Spin.Select(s => s.Question.Text), Play.Line(question, "questionWidget/statement: "));
        }

        [TestCase(false, "BoardScreen(Clone)/spinText: spinText active=spin")]
        [TestCase(true, "QuestionScreen(Clone)/questionAnimator [rate]")]
        public void HomeResumesATurnLeftMidSpinOrMidRate(bool answered, string resumed)
        {
            var game = Play.Player();
            game.CreateRandomGame();
            if (answered)
            {
                game.SpinToQuestion();
                game.Answer(true);
            }
            // Quitting and starting again with the player prefs kept acts as a restart; the new
            // client becomes Current so the teardown quits it.
            game.Quit();
            Play.Current = Game.Start(keepPlayerPrefs: true);
            // Without an answer the board comes back at the spin; after a right answer the
            // question screen comes back at the rate step.
            StringAssert.Contains(resumed, Play.Current.Screen);
        }

        [Test]
        public void ARightAnswerRatedGoesBackToTheBoardWithACharge()
        {
            var game = Play.Player();
            game.CreateRandomGame();
            game.SpinToQuestion();
            game.Answer(true);
            var board = game.Do("tap ratePositiveButton");
            var server = game.ServerGame();
            StringAssert.Contains("BoardScreen(Clone)/spinText: spinText active=spin", board);
            // Charges are indexed by the player number the server gives the signed-in player.
            Assert.AreEqual(1, server.Charges[server.PlayerNumber(InfrastructureFactory.PlayerDetails().GetId().Value)]);
        }

        [Test]
        public void TimeRunningOutCountsAsAWrongAnswer()
        {
            var game = Play.Player();
            game.CreateRandomGame();
            game.SpinToQuestion();
            // WaitForTimeUp repeats a 0.1 wait with 200 ms real sleeps until the timer shows 0.
            var timeUp = game.WaitForTimeUp();
            game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            var home = game.Do("tap rateNegativeButton");
            StringAssert.Contains("feedbackWidget/message: TID_time_up", timeUp);
            StringAssert.Contains("currentLivesText: 4", home);
            Assert.AreEqual(2, game.ServerGame().Turn);
        }

        [Test]
        public void AWrongAnswerRatedEndsTheTurnAtHomeWithALifeLess()
        {
            var game = Play.Player();
            game.CreateRandomGame();
            game.SpinToQuestion();
            game.Answer(false);
            game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            var home = game.Do("tap rateNegativeButton");
            var server = game.ServerGame();
            StringAssert.Contains("HomeScreen(Clone)/createGameButton", home);
            StringAssert.Contains("currentLivesText: 4", home);
            Assert.AreEqual(2, server.Turn);
        }

        [Test]
        public void TheWinningCrownAnswerShowsTheResultPopup()
        {
            // Five characters won and the crown bar one charge short: a right answer fills it, and
            // the crown question of the sixth (science, the picker's last) wins the game.
            var friend = Play.Account();
            var game = Play.Player();
            game.CreateFriendGame(friend.Username);
            lock (GameServer.Store.Gate)
            {
                // Index 1 is this player's slot, as Winner equals Players[1] at the end; the
                // change is made under Gate because the server reads the same store.
                var nearEnd = game.ServerGame();
                nearEnd.Crowns[1].AddRange(GameServer.Store.Categories.Take(5));
                nearEnd.Charges[1] = 2;
            }
            game.PlayRight();
            game.Do("wait 3");
            // categories5 is the sixth character, the only one not yet won.
            game.Do("tap categories5.button");
            game.Do("tap CharacterSelectorPopUp(Clone)/playButton");
            game.Answer(true);
            var result = game.Do("tap ratePositiveButton");
            var server = game.ServerGame();
            StringAssert.Contains("PopupEndOfGame(Clone)/title: TID_BINGO_YOU_WON", result);
            // 6-0 is six characters won against none.
            StringAssert.Contains("PopupEndOfGame(Clone)/score: 6-0", result);
            StringAssert.Contains("PopupEndOfGame(Clone)/opponentName: " + friend.Username, result);
            Assert.AreEqual("ENDED", server.Status);
            Assert.AreEqual(server.Players[1], server.Winner);
        }
    }
}
