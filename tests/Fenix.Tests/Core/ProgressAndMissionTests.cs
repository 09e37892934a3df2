/*
 * Checks how the ActionProvider reads user progress and missions from canned server replies. Level
 * thresholds are worked through stage 2's point table, and a mission in PENDING_COLLECT is parsed
 * into typed tasks and claimed into crowns. With the missions toggle off, the mission action
 * returns nothing and sends no request.
 */
using System.Linq;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Core
{
    [TestFixture]
    public class ProgressAndMissionTests
    {
        /// <summary>
        /// Three tasks with rewards of 10, 20 and 30, totalling 60. The second task is IN_PROGRESS
        /// yet already at its goal of 3, and the test expects it to be read as collectable.
        /// </summary>
        private const string Mission = "{'mission':{'id':40,'status':'PENDING_COLLECT','seconds_remaining_to_finish':600," +
            "'tasks':[{'status':'FINISHED','type':'CORRECT_ANSWER','progress':5,'goal':5,'reward':10}," +
            "{'status':'IN_PROGRESS','type':'CATEGORY_CORRECT_ANSWER','category':'HISTORY','opponent_type':'FRIENDS'," +
            "'progress':3,'goal':3,'reward':20},{'status':'BLOCKED','type':'STREAK_SINGLE_MODE','questions_quantity':6," +
            "'goal':1,'reward':30}]}}";

        /// <summary>
        /// Stage 2 holds user levels 6 to 11, its six levels taking 10, 20, 10, 10, 10 and 10 points.
        /// </summary>
        [TestCase(0, 6)]
        [TestCase(9, 6)]
        [TestCase(10, 7)]
        [TestCase(29, 7)]
        [TestCase(30, 8)]
        [TestCase(69, 11)]
        [TestCase(70, 11)]
        [TestCase(500, 11)]
        public void TheUserLevelFollowsThePointsThroughTheCurrentStagesLevels(int points, int level)
        {
            var world = new CoreWorld();
            // The levels' points add up to thresholds of 10, 30, 40, 50, 60 and 70, so 29 points
            // is still level 7 and 30 reaches level 8. Any count from 60 up, such as 500, stays at
            // the stage's last level, 11. The asserted level comes from the points through the
            // stage, not from the reply's 'level' field.
            world.Server.Reply("GET", "/progress", "{'level':8,'points':" + points + ",'stage':{'number':2," +
                "'levels':{'level_1':{'points':10},'level_2':{'points':20},'level_3':{'points':10},'level_4':{'points':10}," +
                "'level_5':{'points':10},'level_6':{'points':10}},'rewards':[{'type':'gold','quantity':50}]}}");

            var progress = CoreWorld.Run(world.Actions.RetrieveUserProgress().Execute());

            var stage = progress.GetStage().Value;
            Assert.That(progress.IsInProgress(), Is.True);
            Assert.That(stage.GetLevelFromPoints(progress.GetPoints()), Is.EqualTo(level));
            // Reaching level 8 takes the first two levels' 10 + 20 = 30 points. The stage totals
            // 70 points, and the next stage begins at level 12, one past its last level, 11.
            Assert.That(stage.GetPointsNeededForLevel(8), Is.EqualTo(30));
            Assert.That((stage.MaxPoints(), stage.NextStageFirstLevel), Is.EqualTo((70, 12)));
            Assert.That((stage.Rewards.Single().currency, stage.Rewards.Single().amount), Is.EqualTo((Currency.Gold, 50)));
        }

        [Test]
        public void AMissionWaitingForCollectionReadsItsTasksAndItsRewardGoesToCrowns()
        {
            // Without this toggle, RetrieveMissionProgress asks nothing of the server, as the last
            // test shows.
            var world = new CoreWorld("missions_enabled");
            world.Server.Reply("GET", "/missions/v2/progress", Mission);
            // The collect reply lets ClaimMissionReward complete when Run drives it.
            world.Server.Reply("POST", "/missions/v2/40/collect", "{}");

            var mission = CoreWorld.Run(world.Actions.RetrieveMissionProgress().Execute()).Value;

            var task = (CategoryTask) mission.Tasks[1];
            Assert.That((mission.Id, mission.Status, mission.SecondsToFinish), Is.EqualTo((40L, MissionStatus.TaskCompleted, 600L)));
            Assert.That(mission.Tasks.Select(t => t.Status),
                Is.EqualTo(new[] {TaskStatus.Finished, TaskStatus.Collectable, TaskStatus.Blocked}));
            Assert.That((task.Category, task.Filter.Value), Is.EqualTo((Category.History, OpponentTypeFilter.Friends)));
            Assert.That(((StreakTask) mission.Tasks[2]).QuestionsQuantity, Is.EqualTo(6));
            // The collectable second task is the current one, two tasks count as completed, and 10
            // + 20 + 30 = 60 is the total reward.
            Assert.That((mission.CurrentTaskIndex().Value, mission.CompletedTasks(), mission.TotalReward()),
                Is.EqualTo((1, 2, 60L)));

            CoreWorld.Run(world.Actions.ClaimMissionReward().Execute(mission.Id, (int) mission.TotalReward(), 1, true));
            // The world's inventory has no crowns at the start, so the claimed 60 is the whole
            // balance.
            Assert.That(world.Inventory.Get(Currency.Crowns), Is.EqualTo(60));
        }

        [Test]
        public void MissionsTurnedOffAskNothingOfTheServer()
        {
            var world = new CoreWorld();

            // No missions reply is registered, so any request would also have failed; the Requests
            // check still catches a request that was sent.
            Assert.That(CoreWorld.Run(world.Actions.RetrieveMissionProgress().Execute()).HasValue, Is.False);
            Assert.That(world.Server.Requests.Any(request => request.Contains("missions")), Is.False);
        }
    }
}
