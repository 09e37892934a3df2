/*
 * Plays missions against the in-process game server, changing the user's mission directly in the
 * server's store to reach the collect and time-out states. Each change to the store is made while
 * holding Store.Gate.
 */
using System.Linq;
using GameServer;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.EconomyJobs
{
    public class MissionsTests
    {
        private static Game AtLevelOne(out User user)
        {
            // Signs up with the user's points changed to 1.
            return Game.SignedUpAndChanged(u => u.Points = 1, out user);
        }

        [Test]
        public void AStartedMissionListsItsTasksAndCollectingTheLastOneAddsItsCrownsAndWinsIt()
        {
            var game = AtLevelOne(out var user);
            var started = game.Do("tap missionButtons0");
            lock (Store.Gate)
            {
                // Puts the mission on its third task, with that task's progress at 1 and the
                // mission waiting for collection.
                user.Mission.Current = 2;
                user.Mission.Tasks[2].Progress = 1;
                user.Mission.Status = "PENDING_COLLECT";
            }
            game.Do("tap MissionsScreen(Clone)/backButton");
            // Reopening the missions screen reads the changed mission from the server.
            var won = game.Do("tap missionButtons0");
            game.Quit();

            StringAssert.Contains("MissionsScreen(Clone)/timeLabel: 23:59:59", started);
            StringAssert.Contains("crownsTaskPrefab(Clone)/progressContainer/progressText: 0/5", started);
            StringAssert.Contains("crownsTaskPrefab(Clone)#3/reward: x25", started);
            StringAssert.Contains("MissionsScreen(Clone)/headerLabel: TID_mission_won_title", won);
            StringAssert.Contains("EndOfMissionPopup(Clone)/closeButton", won);
            // The third task's 25 is added to the 1 point set at sign-up, and the won mission is
            // removed from the user.
            Assert.AreEqual(1 + 25, user.Points);
            Assert.IsNull(user.Mission);
        }

        [Test]
        public void AMissionOutOfTimeOffersTheLossPopupAndItsOkDismissesIt()
        {
            var game = AtLevelOne(out var user);
            game.Do("tap missionButtons0");
            var timedOut = user.Mission;
            lock (Store.Gate)
                timedOut.Deadline = Store.Now.AddSeconds(-1);
            var lost = game.Do("tap MissionsScreen(Clone)/backButton");
            game.Do("tap MissionTimeOutPopup(Clone)/okButton");
            game.Quit();

            StringAssert.Contains("MissionTimeOutPopup(Clone)/okButton", lost);
            // After the popup is dismissed, the user no longer holds the timed-out mission object.
            Assert.AreNotSame(timedOut, user.Mission);
        }
    }
}
