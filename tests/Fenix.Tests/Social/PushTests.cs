/*
 * Checks that the device is registered at start and that a foreground push refreshes the games
 * list and the dock badge. OpponentPlaysATurnAgainst creates a user and a game against the given
 * player through the test server's API, then submits one answer. Post sends each JSON body and
 * fails the test on a non-success status. AutoAddFriendTests also uses these helpers.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using Firebase.Messaging;
using GameServer;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Social
{
    public class PushTests
    {
        [Test]
        public void TheDeviceIsRegisteredAtStartAndAForegroundPushRefreshesTheGamesAndTheBadge()
        {
            var email = Game.NewEmail();
            var first = Game.Start();
            first.SignUp(email);
            first.Quit();
            var player = Store.Users.Values.First(u => u.Email == email);
            // Devices are cleared so the restart has to register the device again.
            player.Devices.Clear();

            var game = Game.Start(keepPlayerPrefs: true);
            // Copied right after start, so the assertion sees only what startup registered.
            var registered = player.Devices.Values.ToList();
            var before = game.Do("tap tabs6.button");
            var opponent = Game.NewEmail();
            var gameId = OpponentPlaysATurnAgainst(player.Id, opponent);
            // The message data carries the turn reason and the game created just above.
            FirebaseMessaging.Receive(new FirebaseMessage {Data = {["reason"] = "YOUR_TURN", ["game_id"] = gameId}});
            var after = game.Do("wait 1");
            game.Quit();

            CollectionAssert.AreEqual(new[] {FirebaseMessaging.DeviceToken}, registered);
            StringAssert.DoesNotContain("@" + opponent.Split('@')[0], before);
            StringAssert.Contains("myTurnLayout/itemHolder/gameItemViewPrefab(Clone)/opponentName: @" + opponent.Split('@')[0], after);
            StringAssert.DoesNotContain("tabs6.badge", before);
            StringAssert.Contains("DockWidgetNew(Clone)/tabs6.badge/text: 1", after);
        }

        /// <summary>
        /// A new player, over HTTP, starts a game against the given one and answers wrong, passing the turn.
        /// </summary>
        public static string OpponentPlaysATurnAgainst(long playerId, string email)
        {
            using var http = new HttpClient(new HttpClientHandler());
            var me = Post(http, "/fenix/v4/users", new JObject {["email"] = email});
            var users = "/fenix/users/" + me["id"];
            var created = Post(http, users + "/v4/games", new JObject {["opponent"] = new JObject {["id"] = playerId}, ["language"] = "EN"});
            // One answer of -1 to question 0, expected to be wrong and to pass the turn to the
            // given player.
            Post(http, users + "/v4/games/" + created["id"] + "/answers", JObject.Parse("{\"answers\":[{\"id\":0,\"answer\":-1}]}"));
            return (string) created["id"];
        }

        private static JObject Post(HttpClient http, string path, JObject body)
        {
            var reply = http.PostAsync(TestServer.Url + path, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result;
            var text = reply.Content.ReadAsStringAsync().Result;
            Assert.IsTrue(reply.IsSuccessStatusCode, path + ": " + text);
            // An empty reply body gives an empty object, so callers can index it without a parse
            // error.
            return text.Length == 0 ? new JObject() : JObject.Parse(text);
        }
    }
}
