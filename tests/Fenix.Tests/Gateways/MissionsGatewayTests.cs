/*
 * Takes one mission of the signed-in player through its steps. A won streak stage makes it
 * available, and starting it puts its first task in progress. Wrong guesses in new classic games
 * complete that task, and claiming the reward finishes it and starts the next task.
 */
using System.Linq;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Test.Contract.ClassicMode.Infrastructure;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Gateways
{
    public class MissionsGatewayTests
    {
        /// <summary>
        /// Value is read without checking; every call here expects the player to have a mission.
        /// </summary>
        private static MissionProgress Progress() => Client.Wait(Client.Actions.RetrieveMissionProgress().Execute()).Value;

        [Test]
        public void AMissionIsStartedProgressedAndItsTaskCollected()
        {
            Client.SignUp();
            Client.WinStreakStage();
            var mission = Progress();
            Assert.IsTrue(mission.IsAvailableToStart());
            Client.Wait(Client.Actions.StartMission().Execute(mission.Id));
            var task = Progress().Tasks[0];
            Assert.AreEqual(TaskStatus.InProgress, task.Status);
            var mother = new RequestMother(InfrastructureFactory.ClassicModeGateway());
            // One wrong guess per new game, Goal games in all; a goal of 3 plays three games.
            for (var answer = 0; answer < task.Goal; answer++)
                Client.Wait(mother.GuessWrong(Client.Wait(mother.Game())));
            mission = Progress();
            Assert.IsTrue(mission.IsTaskCompleted());
            Assert.AreEqual(TaskStatus.Collectable, mission.Tasks[0].Status);
            var points = Client.Wait(Client.Actions.RetrieveUserProgress().Execute()).GetPoints();

            Client.Wait(Client.Actions.ClaimMissionReward().Execute(mission.Id, mission.Tasks[0].Reward, 1, false));

            mission = Progress();
            Assert.IsTrue(mission.IsInProgress());
            Assert.AreEqual(new[] {TaskStatus.Finished, TaskStatus.InProgress}, mission.Tasks.Take(2).Select(t => t.Status));
            // Points must rise by exactly the task's reward.
            Assert.AreEqual(points + task.Reward, Client.Wait(Client.Actions.RetrieveUserProgress().Execute()).GetPoints());
        }
    }
}
