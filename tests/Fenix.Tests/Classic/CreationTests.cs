/*
 * Checks the game-creation screen through the UI: picking an opponent from the search box, and the
 * language popup, whose pick only takes effect once accepted. The tests drive the client with Do
 * commands and keep the returned screen text at chosen steps. They then compare that text and the
 * server's newest game with what was picked.
 */
using System.Linq;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Classic
{
    public class CreationTests : ClassicTest
    {
        [Test]
        public void AUserFoundWithTheSearchBoxIsTheOpponentAndAnEmptySearchShowsTheFriendsAgain()
        {
            var friend = Play.Account();
            var found = Play.Account();
            var me = Play.Account();
            lock (GameServer.Store.Gate)
                GameServer.Store.Users.Values.Single(u => u.Email == me.Email).Favorites.Add(GameServer.Store.Users.Values.Single(u => u.Email == friend.Email).Id);
            var game = Play.Player(me.Email);
            game.Do("tap createGameButton");
            // Any leading '@' of the username read from the profile label is dropped before
            // typing.
            game.Do("type searchBar " + found.Username.TrimStart('@'));
            // The wait lets the search results arrive before the screen is kept.
            var search = game.Do("wait 1");
            // A blank query is typed here; the screen kept after it must list the favorite and not
            // the found user.
            game.Do("type searchBar  ");
            var friends = game.Do("wait 1");
            // The found user is searched again so the opponent can be picked from the results.
            game.Do("type searchBar " + found.Username.TrimStart('@'));
            game.Do("wait 1");
            game.Do("tap itemContainer/oponentWidgetItemPrefab(Clone)/button");
            var board = game.Do("tap gameCreationView/createGameButton");
            StringAssert.Contains("oponentWidgetItemPrefab(Clone)/playerName: " + found.Username, search);
            StringAssert.Contains("oponentWidgetItemPrefab(Clone)/playerName: " + friend.Username, friends);
            StringAssert.DoesNotContain(found.Username, friends);
            StringAssert.Contains("opponentName assigned=show_value value=" + found.Username, board);
        }

        [Test]
        public void AQuestionLanguagePickedInThePopupIsTheNewGamesLanguage()
        {
            var game = Play.Player();
            game.Do("tap createGameButton");
            game.Do("tap languageButton");
            game.Do("tap languageES");
            var creation = game.Do("tap acceptButton");
            game.Do("tap gameCreationView/createGameButton");
            StringAssert.Contains("selectedLanguage: Español", creation);
            // The server stores a two-letter code while the popup shows the language name.
            Assert.AreEqual("ES", game.ServerGame().Language);
        }

        [Test]
        public void ThePopupAcceptedWithoutAPickKeepsTheLanguageItShowsAndAPickClosedWithoutOkIsDropped()
        {
            var game = Play.Player();
            game.Do("tap createGameButton");
            game.Do("tap languageButton");
            // Accepting without a pick confirms the language the popup shows, English here.
            game.Do("tap acceptButton");
            game.Do("tap languageButton");
            game.Do("tap languageES");
            // Spanish is picked but the popup is closed, so the next accept must still give
            // English.
            game.Do("tap closeButton");
            game.Do("tap languageButton");
            var creation = game.Do("tap acceptButton");
            game.Do("tap gameCreationView/createGameButton");
            StringAssert.Contains("selectedLanguage: English", creation);
            Assert.AreEqual("EN", game.ServerGame().Language);
        }
    }
}
