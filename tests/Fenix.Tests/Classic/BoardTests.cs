/*
 * Drives the classic board through the UI to check the two ways a player leaves a game: resigning
 * the whole game, which the server records as RESIGNED, and backing out mid-turn, which resigns
 * only the turn. Each test keeps the screen text that Do returns at chosen steps, then compares it
 * and the server's newest game for the player.
 */
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Classic
{
    public class BoardTests : ClassicTest
    {
        [Test]
        public void ResigningTheGameEndsItAndGoesHome()
        {
            var friend = Play.Account();
            var game = Play.Player();
            game.CreateFriendGame(friend.Username);
            game.Do("tap resignButton");
            var home = game.Do("tap ModalWidget(Clone)/okButton");
            var server = game.ServerGame();
            StringAssert.Contains("HomeScreen(Clone)/createGameButton", home);
            Assert.AreEqual("RESIGNED", server.EndedReason);
        }

        [Test]
        public void LeavingTheBoardMidTurnResignsTheTurnAndCostsALife()
        {
            var game = Play.Player();
            game.CreateRandomGame();
            var popup = game.Do("tap BoardScreen(Clone)/backButton");
            var home = game.Do("tap PopupResignTurn(Clone)/resignButton");
            var server = game.ServerGame();
            StringAssert.Contains("ResignTurn", popup);
            StringAssert.Contains("HomeScreen(Clone)/createGameButton", home);
            // The lives count reads 4 after the lost turn, the same value a wrong answer leaves in
            // TurnTests.
            StringAssert.Contains("currentLivesText: 4", home);
            // The server's turn counter is at 2, the value a wrong answer also leaves, so the turn
            // has passed on.
            Assert.AreEqual(2, server.Turn);
        }
    }
}
