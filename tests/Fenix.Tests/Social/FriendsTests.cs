/*
 * Challenges a searched player from the friends tab and checks that a new classic game opens
 * against them. Hidden searches the whole active scene, inactive objects included, because the
 * dock's friends button starts inactive.
 */
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Garvotor.Fenix.Tests.Social
{
    public class FriendsTests
    {
        [Test]
        public void FromTheFriendsTabASearchedPlayerIsChallengedToANewClassicGame()
        {
            var other = Game.NewEmail();
            var first = Game.Start();
            first.SignUp(other);
            first.Quit();
            // The searched name is the part of the email before the @.
            var name = other.Split('@')[0];

            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            // The dock hides its Friends button (DockWidgetPresenter.ToggleVisibleButtons); shown here to reach the screen.
            Hidden("DockWidgetNew(Clone)", "tabs1.button").SetActive(true);
            game.Do("tap tabs1.button");
            var found = game.Do("type inputField " + name);
            var board = game.Do("tap otherContainer/friendWidgetPrefab(Clone)/playButton");
            game.Quit();

            StringAssert.Contains("otherContainer/friendWidgetPrefab(Clone)/displayName: @" + name, found);
            // The searched player is not a friend yet, so only the other-players list should hold
            // them.
            StringAssert.DoesNotContain("friendContainer/", found);
            StringAssert.Contains("BoardScreen(Clone)/roundNumber: roundNumber 1/25", board);
            StringAssert.Contains("opponentName assigned=show_value value=@" + name, board);
        }

        /// <summary>
        /// An inactive object named name under a parent named parent.
        /// </summary>
        public static GameObject Hidden(string parent, string name)
        {
            var all = new List<Transform>();
            void Walk(Transform t)
            {
                all.Add(t);
                for (var i = 0; i < t.childCount; i++)
                    Walk(t.GetChild(i));
            }
            // Walks every object under each root of the active scene, active or not, depth first.
            SceneManager.GetActiveScene().GetRootGameObjects().ToList().ForEach(r => Walk(r.transform));
            // First throws when nothing matches; otherwise the first match in walk order is
            // returned.
            return all.First(t => t.name == name && t.parent.name == parent).gameObject;
        }
    }
}
