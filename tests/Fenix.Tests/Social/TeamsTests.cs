/*
 * Pushes values into the social module's static subjects through OnNext and checks how the client
 * reacts: the player's team flag, the teams tab badge, life requests, claiming a gift of lives,
 * and the level sent to teams after a level-up. Tests that push values set them back to false and
 * zero before quitting, so later tests start with no team and no unread counts. Server-side users
 * are read and changed only while holding Store.Gate, because the server runs on its own thread.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shared.Core.Factories;
using GameServer;
using ItemRequests.Presentation.Model;
using NUnit.Framework;
using SocialModule.Core.Domain.Events;
using Module = SocialModule.Presentation.SocialModule;

namespace Garvotor.Fenix.Tests.Social
{
    public class TeamsTests
    {
        [Test]
        public void TheSocialModuleSetsTheHasTeamFlagAndTheTeamsBadgeSumsChatsAndItemRequests()
        {
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            // This screen is captured before anything is pushed, so the badge is expected to be
            // absent.
            var before = game.Screen;
            Module.UserHasClan.OnNext(true);
            Module.UnreadConversations.OnNext(2);
            Module.UnreadItemRequests.OnNext(1);
            // The short wait lets the pushed values reach the dock, where the badge shows 2 unread
            // chats plus 1 item request, which is 3.
            var after = game.Do("wait 0.1");
            var hasTeam = InfrastructureFactory.PlayerDetails().HasTeam();
            var teams = game.Do("tap tabs2.button");
            Module.UserHasClan.OnNext(false);
            Module.UnreadConversations.OnNext(0);
            Module.UnreadItemRequests.OnNext(0);
            game.Quit();

            Assert.IsTrue(hasTeam);
            StringAssert.DoesNotContain("tabs2.badge", before);
            StringAssert.Contains("DockWidgetNew(Clone)/tabs2.badge/text: 3", after);
        }

        /// <summary>Signs up, then the server leaves the player this many lives; a new start shows them.</summary>
        private static Game WithLives(int lives, out User user)
        {
            return Game.SignedUpAndChanged(u => u.Lives = lives, out user);
        }

        [Test]
        public void OutOfLivesTheTeamIsAskedForALife()
        {
            var game = WithLives(0, out _);
            // RequestedItems keeps requests from earlier tests, so only the entries after this
            // count are compared, and exactly one "live" request is expected.
            var requests = Module.RequestedItems.Count;
            game.Do("tap createGameButton");
            var teams = game.Do("tap lifeRequestButton");
            var asked = game.Do("tap requestButton");
            game.Quit();

            StringAssert.Contains("ItemRequestView/requestButton", teams);
            CollectionAssert.AreEqual(new[] {"live"}, Module.RequestedItems.Skip(requests));
            StringAssert.Contains("ItemRequestView: live", asked);
        }

        [Test]
        public void ATeammatesGiftIsClaimedOnceAndItsLivesAdded()
        {
            var game = WithLives(2, out var user);
            // The same contribution object is pushed twice below. The second push must leave the
            // lives unchanged, which shows that a gift is claimed only once.
            var gift = new ItemRequestContributionView(new List<string> {"gift1", "gift2"}, "request1", "live");
            Module.ContributionsToClaim.OnNext(new ContributionToClaimEvent(gift));
            var claimed = game.Do("wait 0.1");
            Module.ContributionsToClaim.OnNext(new ContributionToClaimEvent(gift));
            var again = game.Do("wait 0.1");
            int serverLives;
            // The user object belongs to the server thread's store, so it is read under its lock.
            lock (Store.Gate)
                serverLives = user.Lives;
            game.Quit();

            // The player starts this test with 2 lives, and claiming the gift raises that to 4,
            // both on screen and on the server.
            StringAssert.Contains("livesCouterWidget/currentLivesText: 4", claimed);
            StringAssert.Contains("ItemRequestClaimPopup(Clone)/descriptionText: ", claimed);
            StringAssert.Contains("livesCouterWidget/currentLivesText: 4", again);
            Assert.AreEqual(4, serverLives);
        }

        [Test]
        public void ALevelUpSendsTheLevelToTeams()
        {
            var email = Game.NewEmail();
            var game = Game.Start();
            game.SignUp(email);
            User user;
            lock (Store.Gate)
            {
                user = Store.Users.Values.Single(u => u.Email == email);
                // With 1 point stored on the server, the next time the client loads the player it
                // counts as a level-up. The score sent to teams goes from 0 to 1.
                user.Points = 1;
            }
            var before = GameServer.Social.Scores[user.Id];
            // Moving away to tabs3 and back to tabs5 is what makes the client load the changed
            // points.
            game.Do("tap tabs3.button");
            game.Do("tap tabs5.button");
            var after = GameServer.Social.Scores[user.Id];
            game.Quit();

            Assert.AreEqual(0, before);
            Assert.AreEqual(1, after);
        }
    }
}
