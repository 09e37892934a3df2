/*
 * Plays a classic game from its creation against a random opponent through the roulette to the
 * first question. It then checks that the question shown is the one the test server stored for the
 * game's first spin. The stored question is read under the Store lock before spinning. The
 * category title from the modal is kept to compare with the question screen's category name.
 */
using System.Linq;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Views;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using GameServer;
using NUnit.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// The classic board: a new game against a random opponent, created from the board's game
    /// creation widget, and its roulette.
    /// </summary>
    public class BoardTests
    {
        private Game game;

        [TearDown]
        public void EndGame() => game.End();

        [Test]
        public void TheRouletteLandsOnTheStepsCategoryWhoseModalLeadsToItsQuestion()
        {
            game = Game.StartWithReturningPlayer();
            // The game creation screen must be presented before its buttons can be tapped.
            game.Presenter<BoardPresenter>().PresentGameCreation();
            Game.Wait(2);
            var board = game.View<UnityBoardView>();
            Game.Tap(board, "randomOponentButton");
            Game.Tap(board, "createGameButton");
            Game.Wait(5);
            string asked;
            // The player's number is 0 in games they are not in. Single throws unless exactly one
            // such game exists, which holds for a fresh account.
            lock (Store.Gate)
                asked = Store.Games.Values.Single(g => g.PlayerNumber(InfrastructureFactory.PlayerDetails().GetId().Value) != 0).Spin[0].Question.Text;

            Game.Tap(board, "spinButton");
            // The spin button turns non-interactable right after the tap, so a second spin cannot
            // start before the category modal.
            Assert.IsFalse(Game.Find<Button>(board, "spinButton").interactable, "one spin a step");
            Game.Wait(10);
            var category = game.View<CategoryModal>();
            Assert.IsTrue(category.gameObject.activeInHierarchy);
            // Kept to check that the question screen names the category the roulette landed on.
            var landed = Game.Find<TMP_Text>(category, "screenTitle").text;
            Game.Tap(category, "proceedButton");
            Game.Wait(3);

            var question = game.View<UnityQuestionView>();
            Assert.IsTrue(question.gameObject.activeInHierarchy);
            Assert.That(Game.Find<TMP_Text>(question, "statement").text, Is.EqualTo(asked));
            Assert.That(Game.Find<TMP_Text>(question, "CategoryName").text, Is.EqualTo(landed));
        }
    }
}
