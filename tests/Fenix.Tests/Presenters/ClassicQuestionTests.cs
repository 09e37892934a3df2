/*
 * Tests the classic question screen. SetUp signs in a returning player, then PresentFirstQuestion
 * creates a game through the gateway. It waits for the first normal question group, marks the game
 * started in the pending repository, and presents the group's default question. The helpers find
 * answer buttons by the names in Answers, indexed by AnswerOrdinal. An answer counts as disabled
 * through its button's enabled flag, while a power-up counts as active through its interactable
 * flag. The tests cover the bomb, the feedback and locking after a guess, the another-chance flow
 * after a wrong guess, and the rating that sends the result to the server.
 */
using System.Linq;
using Garvotor.Fenix.AnotherChance.UnityDelivery;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using NUnit.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using QuestionPresenter = Garvotor.Fenix.ClassicMode.Presentation.QuestionPresenter;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// The classic question screen: a new game's first question, shown as the board hands it over
    /// after the spin (the step marked started, the question presenter given the step's group).
    /// </summary>
    public class ClassicQuestionTests
    {
        /// <summary>
        /// The order must follow AnswerOrdinal's integer values, because Answer and the Select
        /// loops cast between index and ordinal.
        /// </summary>
        private static readonly string[] Answers = {"firstAnswer", "secondAnswer", "thirdAnswer", "fourthAnswer"};
        private Game game;
        private UnityQuestionView view;
        private QuestionGroup group;
        /// <summary>
        /// Filled by PresentFirstQuestion, then used to look the game up in the Store once the
        /// guess is sent.
        /// </summary>
        private long gameId;

        [SetUp]
        public void ShowFirstQuestion()
        {
            game = Game.StartWithReturningPlayer();
            group = PresentFirstQuestion(game, out gameId);
            view = game.View<UnityQuestionView>();
        }

        /// <summary>A new game against a random opponent, up to its first question on screen.</summary>
        internal static QuestionGroup PresentFirstQuestion(Game game, out long gameId)
        {
            // Stays null unless the first step is a normal one, so the RunUntil below waits until
            // such a group arrives.
            QuestionGroup? created = null;
            long id = 0;
            InfrastructureFactory.ClassicModeGateway().CreateGame("en")
                .Subscribe(inMyTurn => inMyTurn.IfPlayable((state, step) =>
                {
                    id = state.Id;
                    step.IfNormal(questions => created = questions);
                }));
            FrameLoop.RunUntil(() => created.HasValue);
            // The game is marked started before the question is presented, as the board does after
            // a spin.
            InfrastructureFactory.PendingGameRepository().Start(id);
            game.Presenter<QuestionPresenter>().PresentDefaultQuestion(created.Value, id, "NORMAL");
            Game.Wait(1);
            gameId = id;
            return created.Value;
        }

        [TearDown]
        public void EndGame() => game.End();

        private AnswerButton Answer(AnswerOrdinal answer) => Game.Find<AnswerButton>(view, Answers[(int) answer]);

        /// <summary>
        /// Reads enabled, not interactable, because this flag is what tells a disabled answer
        /// apart.
        /// </summary>
        private bool Enabled(AnswerOrdinal answer) => Game.Find<Button>(Answer(answer), "button").enabled;

        private bool PowerUpActive(string powerUp) => Game.Find<Button>(Game.Find<PowerUpWidget>(view, powerUp), "button").interactable;

        private AnswerOrdinal Right => group.DefaultQuestion.CorrectAnswer;

        /// <summary>
        /// Picks the first ordinal that is neither right nor disabled. After a bomb this skips
        /// removed answers, and First throws if none is left.
        /// </summary>
        private AnswerOrdinal Wrong(AnswerOrdinal right) => Enum.GetValues(typeof(AnswerOrdinal)).Cast<AnswerOrdinal>().First(a => a != right && Enabled(a));

        private string Feedback => Game.Find<TMP_Text>(view, "message").text;

        private static void Tap(AnswerButton answer) => Game.Tap(answer, "button");

        [Test]
        public void TheBombDisablesTwoWrongAnswersAndOnlyItself()
        {
            Game.Tap(Game.Find<PowerUpWidget>(view, "bomb"), "button");
            Game.Wait(1);

            var disabled = Enum.GetValues(typeof(AnswerOrdinal)).Cast<AnswerOrdinal>().Where(a => !Enabled(a)).ToList();
            // Exactly two answers are disabled and the right one is not among them.
            Assert.That(disabled, Has.Count.EqualTo(2).And.Not.Contains(Right));
            Assert.IsFalse(PowerUpActive("bomb"));
            Assert.IsTrue(PowerUpActive("skip"));
        }

        [TestCase(true, "TID_answer_correct")]
        [TestCase(false, "TID_answer_incorrect")]
        public void AGuessLocksTheAnswersAndPowerUpsAndShowsItsFeedback(bool right, string feedback)
        {
            Tap(Answer(right ? Right : Wrong(Right)));
            Game.Wait(1);

            // Passes when the message text begins with the expected key, so text after the key
            // does not matter.
            StringAssert.StartsWith(feedback, Feedback);
            // Answers only supplies the indexes 0 to 3, which are cast to each ordinal.
            Assert.That(Answers.Select((_, i) => Enabled((AnswerOrdinal) i)), Has.None.True);
            Assert.That(new[] {"bomb", "doubleGuess", "skip"}.Select(PowerUpActive), Has.None.True);
        }

        [Test]
        public void AWrongGuessOffersAnotherChanceThatShowsTheSecondQuestionWithPowerUpsAsTheyWere()
        {
            // The test ends as inconclusive when the group has no second-chance question.
            Assume.That(group.SecondChanceQuestion.HasValue);
            // The bomb is spent first, so the test can check that it stays spent on the second
            // question.
            Game.Tap(Game.Find<PowerUpWidget>(view, "bomb"), "button");
            Tap(Answer(Wrong(Right)));
            Game.Wait(3);
            var modal = game.View<AnotherChanceModal>();
            Assert.IsTrue(modal.gameObject.activeInHierarchy);

            Game.Tap(modal, "acceptButton");
            Game.Wait(2);

            Assert.IsFalse(modal.gameObject.activeInHierarchy);
            Assert.That(Game.Find<TMP_Text>(view, "statement").text, Is.EqualTo(group.SecondChanceQuestion.Value.Statement));
            // All four answers come back enabled on the new question, yet the bomb stays inactive
            // and the skip stays active.
            Assert.That(Answers.Select((_, i) => Enabled((AnswerOrdinal) i)), Has.All.True);
            Assert.IsFalse(PowerUpActive("bomb"));
            Assert.IsTrue(PowerUpActive("skip"));
        }
    
        /// <summary>
        /// A right guess expects 1 charge and the turn kept. A wrong one expects 0 charges and the
        /// turn passed.
        /// </summary>
        [TestCase(true, 1)]
        [TestCase(false, 0)]
        public void RatingTheGuessSendsItAndLeavesTheQuestion(bool right, int charges)
        {
            Tap(Answer(right ? Right : Wrong(Right)));
            Game.Wait(3);
            // A wrong guess opens the another-chance modal, which is closed so the rating buttons
            // can be reached.
            if (!right)
            {
                Game.Tap(game.View<AnotherChanceModal>(), "closeButton");
                Game.Wait(2);
            }

            Game.Tap(view, "ratePositiveButton");
            // The question view hides once the rating is sent, which marks the guess as reaching
            // the server.
            FrameLoop.RunUntil(() => !view.gameObject.activeInHierarchy);

            lock (GameServer.Store.Gate)
            {
                var played = GameServer.Store.Games[gameId];
                // The player's number indexes both Charges and Turn.
                var me = played.PlayerNumber(InfrastructureFactory.PlayerDetails().GetId().Value);
                Assert.That(played.Charges[me], Is.EqualTo(charges));
                Assert.That(played.Turn == me, Is.EqualTo(right), "the turn stays with a right guess only");
            }
        }
    }
}
