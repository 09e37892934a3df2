/*
 * Tests collecting mission tasks. The test seeds the account with a mission in PENDING_COLLECT
 * with three tasks, where Current marks the task waiting to be collected. It fetches the progress
 * through the missions gateway and hands its id, remaining seconds and tasks to the missions
 * presenter. Each task's state is read from the one animator bool set on it. Claiming the first
 * task expects its 10 points, Current moved to 1 and the next task's progress bar shown. Claiming
 * the last task expects the mission cleared and the win modal shown.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Missions.Presentation;
using Garvotor.Fenix.Missions.UnityDelivery.Modals;
using Garvotor.Fenix.Missions.UnityDelivery.Views;
using Garvotor.Fenix.Shared.Core.Factories;
using GameServer;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// The missions screen, opened with the player's mission progress as the home's mission
    /// widget opens it, with a task done and waiting to be collected.
    /// </summary>
    public class MissionsTests
    {
        private Game game;
        /// <summary>
        /// The Store's own user object, read again under the lock after a claim to see the server's
        /// changes.
        /// </summary>
        private User account;

        [TearDown]
        public void EndGame() => game.End();

        /// <summary>
        /// With current 0 only the first task has full progress. With current 2 all three do, so
        /// the last can be claimed.
        /// </summary>
        private MainView OpenMissionWithTaskToCollect(int current)
        {
            game = Game.StartWithReturningPlayer(user =>
            {
                account = user;
                user.Points = 1;
                user.Mission = new Mission
                {
                    Id = Store.NextId(), Status = "PENDING_COLLECT", Deadline = Store.Now.AddHours(1), Current = current,
                    Tasks = new List<MissionTask>
                    {
                        new MissionTask {Type = "ANSWER", Goal = 5, Progress = 5, Reward = 10},
                        new MissionTask {Type = "CORRECT_ANSWER", Goal = 5, Progress = current > 1 ? 5 : 0, Reward = 15},
                        new MissionTask {Type = "WIN_CHARACTER", Goal = 1, Progress = current > 1 ? 1 : 0, Reward = 25}
                    }
                };
            });
            var opened = false;
            // The presenter needs the mission id, the seconds left and the tasks, which only the
            // retrieved progress supplies.
            InfrastructureFactory.MissionsGateway().RetrieveProgress().Subscribe(progress =>
            {
                game.Presenter<MainPresenter>().Present(progress.Value.Id, progress.Value.SecondsToFinish, progress.Value.Tasks);
                opened = true;
            });
            FrameLoop.RunUntil(() => opened);
            Game.Wait(1);
            return game.View<MainView>();
        }

        private static TaskView[] Tasks(MainView view) => Game.Find<Transform>(view, "taskContainer").GetComponentsInChildren<TaskView>();

        /// <summary>
        /// Single throws unless exactly one of the four state bools is set on a task's animator.
        /// </summary>
        private static string[] TaskStates(MainView view) => Tasks(view)
            .Select(task => new[] {"LockedBool", "ProgressBarBool", "CollectBool", "FinishedBool"}
                .Single(state => Game.Find<Animator>(task, "transitionAnimator").GetBool(state)))
            .ToArray();

        [Test]
        public void ClaimingATaskGivesItsCrownsAndTheNextTaskStarts()
        {
            var view = OpenMissionWithTaskToCollect(0);
            Assert.That(TaskStates(view), Is.EqualTo(new[] {"CollectBool", "LockedBool", "LockedBool"}));
            // Read before the claim so the reward can be checked as a difference.
            var points = account.Points;

            Game.Tap(Tasks(view)[0], "claimButton");
            Game.Wait(1);

            lock (Store.Gate)
            {
                // The first task's reward is 10, and Current moving to 1 starts the second task.
                Assert.That(account.Points, Is.EqualTo(points + 10));
                Assert.That(account.Mission.Current, Is.EqualTo(1));
            }
            Assert.That(TaskStates(view), Is.EqualTo(new[] {"FinishedBool", "ProgressBarBool", "LockedBool"}));
        }

        [Test]
        public void ClaimingTheLastTaskWinsTheMission()
        {
            var view = OpenMissionWithTaskToCollect(2);

            // Claiming task 2 finishes every task, so the server is expected to clear the mission.
            Game.Tap(Tasks(view)[2], "claimButton");
            Game.Wait(1);

            lock (Store.Gate)
                Assert.IsNull(account.Mission);
            Assert.IsTrue(game.View<MissionWinModal>().gameObject.activeInHierarchy);
        }
    }
}
