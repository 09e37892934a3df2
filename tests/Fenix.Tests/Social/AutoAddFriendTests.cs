/*
 * Checks that opening a game against a new opponent adds them to the player's favorites only when
 * the game is on round two. The player signs up and quits, and an opponent plays a first turn over
 * HTTP. The game's round is then forced in the store, and a restart that keeps player prefs opens
 * the game and accepts the invitation.
 */
using System.Linq;
using GameServer;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Social
{
    public class AutoAddFriendTests
    {
        [TestCase(1, false)]
        [TestCase(2, true)]
        public void OpeningAGameOnRoundTwoAddsTheOpponentAsAFriend(int round, bool added)
        {
            var email = Game.NewEmail();
            var first = Game.Start();
            first.SignUp(email);
            first.Quit();
            var player = Store.Users.Values.First(u => u.Email == email);
            var opponent = Game.NewEmail();
            var gameId = long.Parse(PushTests.OpponentPlaysATurnAgainst(player.Id, opponent));
            lock (Store.Gate)
                Store.Games[gameId].Round = round;
            var game = Game.Start(keepPlayerPrefs: true);
            game.Do("tap tabs6.button");
            game.Do("tap myTurnLayout/itemHolder/gameItemViewPrefab(Clone)/button");
            var board = game.Do("tap MatchInvitation(Clone)/accept");
            game.Quit();

            StringAssert.Contains("BoardScreen(Clone)/roundNumber: roundNumber " + round + "/25", board);
            var opponentId = Store.Users.Values.First(u => u.Email == opponent).Id;
            Assert.AreEqual(added, player.Favorites.Contains(opponentId));
        }
    }
}
