/*
 * Checks the games list opened by the tabs6 button: which section each game lands in, what tapping
 * a row opens, and the two answers to an invitation. The Play helpers create games, pass turns and
 * resign first, so the list holds games in known states. Rows are then tapped, and the screens are
 * compared with the expected opponents and popups.
 */
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Classic
{
    public class GamesListTests : ClassicTest
    {
        /// <summary>
        /// Path of a game row under a section; a section name goes in front, so "finished" + Row
        /// gives finishedLayout/itemHolder/gameItemViewPrefab(Clone)/.
        /// </summary>
        private const string Row = "Layout/itemHolder/gameItemViewPrefab(Clone)/";

        [Test]
        public void TheListShowsTheirTurnPendingApprovalAndFinishedGamesAndOpensThem()
        {
            var friend = Play.Account();
            var other = Play.Account();
            var game = Play.Player();
            // The friend has not accepted yet, so this game is expected under pendingApproval, the
            // random game with a lost turn under theirTurn, and the resigned one under finished.
            game.InviteAndPass(friend.Username);
            game.CreateRandomGame();
            game.SpinToQuestion();
            game.Answer(false);
            game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            game.Do("tap rateNegativeButton");
            game.CreateFriendGame(other.Username);
            game.Do("tap resignButton");
            game.Do("tap ModalWidget(Clone)/okButton");
            var list = game.Do("tap tabs6.button");
            var finished = game.Do("tap finished" + Row + "button");
            // The result popup is closed so the theirTurn row can be tapped next.
            game.Do("tap PopupEndOfGame(Clone)/closeButton");
            var theirTurn = game.Do("tap theirTurn" + Row + "button");
            StringAssert.Contains("pendingApproval" + Row + "opponentName: " + friend.Username, list);
            StringAssert.Contains("theirTurn" + Row + "button", list);
            StringAssert.Contains("finished" + Row + "opponentName: " + other.Username, list);
            StringAssert.Contains("PopupEndOfGame(Clone)/title: TID_YOU_LOST", finished);
            StringAssert.Contains("BoardScreen(Clone)/spinText: spinText active=waiting", theirTurn);
        }

        [Test]
        public void RematchFromAFinishedGamesResultCreatesANewGameAgainstTheSameOpponent()
        {
            var other = Play.Account();
            var game = Play.Player();
            game.CreateFriendGame(other.Username);
            game.Do("tap resignButton");
            game.Do("tap ModalWidget(Clone)/okButton");
            // Read before the rematch, because afterwards ServerGame returns the newer game, and
            // the two ids and player lists are compared.
            var resigned = game.ServerGame();
            game.Do("tap tabs6.button");
            game.Do("tap finished" + Row + "button");
            var board = game.Do("tap PopupEndOfGame(Clone)/rematchButton");
            var rematch = game.ServerGame();
            Assert.AreNotEqual(resigned.Id, rematch.Id);
            // CollectionAssert.AreEqual also checks order, so the players must sit in the same
            // slots.
            CollectionAssert.AreEqual(resigned.Players, rematch.Players);
            StringAssert.Contains("opponentName assigned=show_value value=" + other.Username, board);
        }

        [TestCase("accept")]
        [TestCase("reject")]
        public void AnInvitationOpensFromTheGamesListAndIsAcceptedOrRejected(string answer)
        {
            var invited = Play.Account();
            var inviterAccount = Play.Account();
            var inviter = Play.Player(inviterAccount.Email);
            inviter.InviteAndPass(invited.Username);
            // The inviter's client is quit before the invited account signs in on a fresh start.
            inviter.Quit();
            var game = Play.Player(invited.Email);
            game.Do("tap tabs6.button");
            // The invitation shows under myTurn, since the inviter's wrong answer passed the turn.
            var popup = game.Do("tap myTurnLayout/itemHolder/gameItemViewPrefab(Clone)/button");
            var after = game.Do("tap MatchInvitation(Clone)/" + answer);
            StringAssert.Contains("MatchInvitation(Clone)/invitationText: TID_NEW_GAME_OPPONENT " + inviterAccount.Username, popup);
            if (answer == "accept")
                StringAssert.Contains("BoardScreen(Clone)/spinText: spinText active=spin", after);
            else
            {
                // After rejecting, no row is left in myTurn, and the game shows under finished
                // with the rejected notice.
                StringAssert.DoesNotContain("myTurn" + Row, after);
                StringAssert.Contains("finished" + Row + "gameInfo: TID_rejected_you", after);
                Assert.AreEqual("REJECTED", game.ServerGame().EndedReason);
            }
        }
    }
}
