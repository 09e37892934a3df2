/*
 * Plays the streaks screen, opened as from the home dashboard, and checks the streak counter,
 * stage states and lives against the test server's store. Answer looks up the shown question's
 * correct index in the store and taps a right or wrong button. StageStates reads which of three
 * state objects each stage widget has active. SetUp opens the screen before every test and
 * TearDown ends the game.
 */
using System.Linq;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Garvotor.Fenix.StreaksMode.Presentation;
using Garvotor.Fenix.StreaksMode.UnityDelivery;
using Garvotor.Fenix.StreaksMode.UnityDelivery.Views;
using GameServer;
using NUnit.Framework;
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// The streaks screen (a daily challenge of stages, each won by a streak of right answers) and
    /// its questions, opened as the home screen opens it.
    /// </summary>
    public class StreaksTests
    {
        /// <summary>
        /// Button names in answer-index order; Answer indexes this array with the correct index
        /// taken from the store.
        /// </summary>
        private static readonly string[] Answers = {"firstAnswer", "secondAnswer", "thirdAnswer", "fourthAnswer"};
        private Game game;
        private UnityStreaksModeScreen screen;

        private UnityQuestionView question => game.View<UnityQuestionView>();

        [SetUp]
        public void OpenStreaks()
        {
            game = Game.StartWithReturningPlayer();
            game.Presenter<StreaksMainPresenter>().PresentFromDashboard();
            screen = game.View<UnityStreaksModeScreen>();
            Game.Wait(2);
        }

        [TearDown]
        public void EndGame() => game.End();


        private string Statement => Game.Find<TMP_Text>(question, "statement").text;

        private void Answer(bool right)
        {
            var statement = Statement;
            int correct;
            // The store is shared with the server, so it is read under its gate.
            lock (Store.Gate)
                correct = Store.Questions.Values.First(q => q.Text == statement).Correct;
            // A wrong answer takes the next index modulo 4: for example, a correct index of 3
            // gives 0, the first button.
            Game.Tap(Game.Find<AnswerButton>(question, Answers[right ? correct : (correct + 1) % 4]), "button");
            Game.Wait(3);
        }

        /// <summary>
        /// Widgets are read in reverse hierarchy order. Single throws unless exactly one of the
        /// three state objects is active on each stage.
        /// </summary>
        private string[] StageStates() => screen.GetComponentsInChildren<UnityStageWidget>(true).Reverse()
            .Select(stage => new[] {"pendingState", "selectedState", "wonState"}.Single(state => Game.Find<Transform>(stage, state).gameObject.activeSelf))
            .ToArray();

        [Test]
        public void EachRightAnswerAddsToTheStreakShownAgainstTheStageGoal()
        {
            Game.Tap(screen, "gameStartButton");
            Game.Wait(2);
            // The header ends in streak/goal, and the current stage's goal is 3.
            StringAssert.EndsWith(" 0/3", HeaderText());

            Answer(true);

            StringAssert.EndsWith(" 1/3", HeaderText());
        }

        [Test]
        public void ReachingTheGoalWinsTheStageAndTheNextOneBecomesCurrent()
        {
            Game.Tap(screen, "gameStartButton");
            Game.Wait(2);

            for (var i = 0; i < 3; i++)
            {
                Answer(true);
            }
            // Waits until the streaks screen is active again after the third right answer. The
            // screen is then hidden and presented anew before stage states are read.
            FrameLoop.RunUntil(() => screen.gameObject.activeInHierarchy);
            game.Presenter<StreaksMainPresenter>().Hide();
            game.Presenter<StreaksMainPresenter>().PresentFromDashboard();
            Game.Wait(2);

            Assert.That(StageStates(), Is.EqualTo(new[] {"wonState", "selectedState", "pendingState"}));
        }

        [Test]
        public void AWrongAnswerLosesTheStageAndALife()
        {
            Game.Tap(screen, "gameStartButton");
            Game.Wait(2);
            Answer(true);

            Answer(false);
            Game.Tap(game.View<Garvotor.Fenix.AnotherChance.UnityDelivery.AnotherChanceModal>(), "closeButton");
            Game.Wait(3);
            var tryAgain = game.View<UnityStreaksModeTryAgainModal>();
            Assert.IsTrue(tryAgain.gameObject.activeInHierarchy);
            Game.Tap(tryAgain, "closeButton");
            Game.Wait(2);

            Assert.IsTrue(screen.gameObject.activeInHierarchy);
            // After the loss the first stage is still current and none is won.
            Assert.That(StageStates(), Is.EqualTo(new[] {"selectedState", "pendingState", "pendingState"}));
            // Lives are read from the server's record of the signed-in player; one below the limit
            // means the loss cost exactly one life.
            lock (Store.Gate)
                Assert.That(Store.Users[InfrastructureFactory.PlayerDetails().GetId().Value].Lives, Is.EqualTo(Economy.LivesLimit - 1));
        }

        private string HeaderText() => Game.Find<TMP_Text>(question, "CategoryName").text;
    }
}
