/*
 * Exercises the home screen's progress widget against the in-process game server: a level's detail
 * popup, the collections screen and the way back. It also covers the popups shown when the
 * server's points reach a new level or the end of the first stage. Points are changed directly in
 * the server's store under Store.Gate, and two tab taps follow before the popups are read.
 */
using System.Linq;
using GameServer;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.EconomyJobs
{
    public class ProgressTests
    {
        [Test]
        public void HomeShowsACharactersDetailTheCollectionsAndBackAndACrownWonShowsTheLevelUpWithItsGold()
        {
            var email = Game.NewEmail();
            var game = Game.Start();
            var home = game.SignUp(email);
            // Opens the detail of level 2, which a new user has not reached, so the popup shows
            // its unlock condition.
            var detail = game.Do("tap levels.second.button");
            game.Do("tap ProgressCharacterPopup(Clone)/continueButton");
            var collections = game.Do("tap showCollectionsButton");
            var back = game.Do("tap CollectionsInventoryScreen(Clone)/close");
            lock (Store.Gate)
                Store.Users.Values.Single(u => u.Email == email).Points = 1;
            game.Do("tap tabs3.button");
            var levelUp = game.Do("tap tabs5.button");
            var levelOne = game.Do("tap ProgressCharacterPopup(Clone)/continueButton");
            game.Quit();

            StringAssert.Contains("progressWidgetNew/progressBar.status: progressBar.status 0 1", home);
            StringAssert.Contains("ProgressCharacterPopup(Clone)/statusText: TID_you_unlocked", levelUp);
            StringAssert.Contains("ProgressCharacterPopup(Clone)/reward/rewardAmount: x5", levelUp);
            // After the level-up popup is closed, the profile shows level 1 for the single point.
            StringAssert.Contains("userProfileWidget/levelLabel: 1", levelOne);
            StringAssert.Contains("ProgressCharacterPopup(Clone)/levelText: TID_level_number 2", detail);
            StringAssert.Contains("ProgressCharacterPopup(Clone)/statusText: TID_unlocks_at", detail);
            StringAssert.Contains("CollectionsInventoryScreen(Clone)/close", collections);
            StringAssert.DoesNotContain("ProgressCharacterPopup", collections);
            StringAssert.Contains("HomeScreen(Clone)/progressWidgetNew", back);
            StringAssert.DoesNotContain("CollectionsInventoryScreen", back);
        }

        [Test]
        public void ReachingTheStagesPointsAdvancesItOnTheServerAddsItsRewardsAndShowsTheCongratulations()
        {
            // Signs up one point short of the first stage's total, then sets the points to exactly
            // that total on the server.
            var game = Game.SignedUpAndChanged(u => u.Points = Economy.StagePoints(1) - 1, out var user);
            lock (Store.Gate)
                user.Points = Economy.StagePoints(1);
            game.Do("tap tabs3.button");
            game.Do("tap tabs5.button");
            var congratulations = game.Do("tap ProgressCharacterPopup(Clone)/continueButton");
            game.Do("tap ProgressCongratulationsPopup(Clone)/continueButton");
            var home = game.Do("tap CollectionsInventoryScreen(Clone)/close");
            game.Quit();

            // The server has advanced the user to stage 2.
            Assert.AreEqual(2, user.Stage);
            StringAssert.Contains("ProgressCongratulationsPopup(Clone)/completedCollectionNameText: TID_collection_01_name", congratulations);
            StringAssert.Contains("ProgressCongratulationsPopup(Clone)/gold: x20", congratulations);
            StringAssert.Contains("ProgressCongratulationsPopup(Clone)/bombs: x2", congratulations);
            // Back home, the header shows 150 gold, the profile shows level 6, and the
            // congratulations popup is gone.
            StringAssert.Contains("UserHeader(Clone)/goldAmount: 150", home);
            StringAssert.Contains("userProfileWidget/levelLabel: 6", home);
            StringAssert.DoesNotContain("ProgressCongratulationsPopup", home);
        }
    }
}
