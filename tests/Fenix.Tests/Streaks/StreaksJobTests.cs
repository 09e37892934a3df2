/*
 * Drives streaks mode through the text screen: the screen, the rules popup, the bomb, another
 * chance, having no lives, paying out stages, and going back. Answer reads the question on screen,
 * looks up its correct index in the server's store under Store.Gate, and taps either that button
 * or the next one. Stock reads the client's inventory, so gold, lives and crowns are checked on
 * the player's side. Each test keeps its Game in a field so that TearDown quits it.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core.Factories;
using GameServer;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Streaks
{
    /// <summary>
    /// The streaks jobs played from the start on the text screen (three stages of goals 3, 6 and 10
    /// on the server stand-in, crowns 2, 3 and 5).
    /// </summary>
    public class StreaksJobTests
    {
        /// <summary>
        /// The order matches a question's Correct index, from 0 to 3.
        /// </summary>
        private static readonly string[] Buttons = {"firstAnswer", "secondAnswer", "thirdAnswer", "fourthAnswer"};
        private Game game;

        [TearDown]
        public void End() => game?.Quit();

        /// <summary>Taps the right (or a wrong) answer of the question on screen.</summary>
        public static string Answer(Game game, bool right)
        {
            // First throws if no line holds a statement, so calling this when no question is on
            // screen fails the test.
            var statement = game.Screen.Split('\n').Select(l => l.Trim()).First(l => l.Contains("questionWidget/statement: "));
            // The text after the first ": " is the statement, so "questionWidget/statement: Q?"
            // gives "Q?".
            statement = statement.Substring(statement.IndexOf(": ") + 2);
            int correct;
            lock (Store.Gate)
                correct = Store.Questions.Values.First(q => q.Text == statement).Correct;
            // A wrong answer is the button after the right one, wrapping around: a correct index
            // of 3 taps firstAnswer.
            game.Do("tap " + Buttons[right ? correct : (correct + 1) % 4] + "/button");
            // The wait gives the game time to judge the answer, and bracketed animator states are
            // removed from the result.
            return Plain(game.Do("wait 3"));
        }

        /// <summary>The screen without the animators' states the text screen shows in brackets.</summary>
        public static string Plain(string screen) => Regex.Replace(screen, @" \[(?!button\]|input\]|toggle)[^\]]*\]", "");

        /// <summary>
        /// Reads the client's inventory service rather than the server, so a value changes only
        /// once the client has applied it.
        /// </summary>
        private static int Stock(Currency currency) => InfrastructureFactory.InventoryService().Get(currency);

        private string OpenStreaks()
        {
            game = Game.Start();
            game.SignUp(Game.NewEmail());
            game.Do("tap nestedStreaksModeButton/button");
            // The wait lets the streaks screen finish loading, which opens the rules popup on a
            // first visit.
            return game.Do("wait 2");
        }

        private void Start()
        {
            OpenStreaks();
            game.Do("tap PopUpTriviathlonRules(Clone)/closeButton");
            game.Do("tap gameStartButton");
        }

        [Test]
        public void TheScreenShowsTheStagesTheirRewardsTheTimeLeftAndTheRules()
        {
            var screen = OpenStreaks();
            StringAssert.Contains("stage0/streaksTexts0: 3", screen);
            StringAssert.Contains("stage2/crownsTexts0: x5", screen);
            StringAssert.Contains("StreaksModeScreen(Clone)/timer: 23:59", screen);
            StringAssert.Contains("PopUpTriviathlonRules(Clone)/closeButton", screen);

            screen = game.Do("tap PopUpTriviathlonRules(Clone)/closeButton");
            // The wait lets the popup's closing finish before the screen is read again.
            game.Do("wait 1");
            StringAssert.DoesNotContain("PopUpTriviathlonRules", game.Screen);
            screen = game.Do("tap rulesButton");
            StringAssert.Contains("PopUpTriviathlonRules(Clone)/closeButton", screen);
        }

        [Test]
        public void AGameAsksQuestionsJudgedLocallyAndTheBombTakesAnswers()
        {
            Start();
            StringAssert.Contains("questionWidget/statement", game.Screen);
            var gold = Stock(Currency.Gold);
            var screen = game.Do("tap bomb/button");
            Assert.Less(Stock(Currency.Gold), gold);
            // The screen is not passed through Plain here, so each "[bomb]" marker is kept, and
            // two markers split the text into three parts.
            Assert.AreEqual(2, screen.Split("[bomb]").Length - 1);

            screen = Answer(game, true);
            // One right answer counts toward the first stage's goal of 3.
            StringAssert.Contains("TID_triviathlon_lose_goal 1/3", screen);
        }

        /// <summary>Takes the player's lives on the server; home's next inventory sync brings it over.</summary>
        public static void TakeAllLives(string email)
        {
            lock (Store.Gate)
            {
                var user = Store.Users.Values.Single(u => u.Email == email);
                user.Lives = 0;
                user.LivesAt = Store.Now;
            }
        }

        [Test]
        public void WithNoLifeTheStartOffersLives()
        {
            game = Game.Start();
            var email = Game.NewEmail();
            game.SignUp(email);
            // The lives are taken after sign-up. Home syncs the inventory on the way back, which
            // is why the test leaves the mode and enters it again.
            TakeAllLives(email);
            game.Do("tap nestedStreaksModeButton/button");
            game.Do("tap PopUpTriviathlonRules(Clone)/closeButton");
            game.Do("tap goBackButton");
            game.Do("tap nestedStreaksModeButton/button");
            var screen = game.Do("tap gameStartButton");
            StringAssert.Contains("PopUpOutOfLives", screen);
            StringAssert.DoesNotContain("questionWidget/statement", screen);
        }

        [Test]
        public void ALossOffersAnotherChanceThenTakesALifeAndOffersATryAgain()
        {
            Start();
            // Accepting another chance costs gold and brings back a question instead of ending the
            // game.
            var gold = Stock(Currency.Gold);
            var screen = Answer(game, false);
            StringAssert.Contains("AnotherChancePopUp(Clone)/acceptButton", screen);
            screen = game.Do("tap AnotherChancePopUp(Clone)/acceptButton");
            screen = game.Do("wait 2");
            Assert.Less(Stock(Currency.Gold), gold);
            StringAssert.Contains("questionWidget/statement", screen);

            // Closing the second another chance popup declines it, which costs one life and shows
            // try again.
            var lives = Stock(Currency.Lives);
            Answer(game, false);
            game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            screen = game.Do("wait 2");
            Assert.AreEqual(lives - 1, Stock(Currency.Lives));
            StringAssert.Contains("StreaksModeTryAgainPopUp(Clone)/tryAgainButton", screen);
            screen = game.Do("tap tryAgainButton");
            StringAssert.Contains("questionWidget/statement", game.Do("wait 2"));
        }

        [Test]
        public void ReachingTheGoalUnlocksTheNextStageAndPaysItsCrowns()
        {
            Start();
            var crowns = Stock(Currency.Crowns);
            string screen = null;
            // Three right answers reach stage one's goal and pay 2 crowns.
            for (var i = 0; i < 3; i++)
                screen = Answer(game, true);
            screen = game.Do("wait 3");
            StringAssert.Contains("StreaksModeScreen(Clone)/gameStartButton", screen);
            Assert.AreEqual(crowns + 2, Stock(Currency.Crowns));

            // Stage 2's goal of 6 outlasts the 5 questions a request gives: more are fetched.
            game.Do("tap gameStartButton");
            // Six more right answers reach stage two's goal and pay 3 more crowns, so the total
            // rises by 5.
            for (var i = 0; i < 6; i++)
                screen = Answer(game, true);
            screen = game.Do("wait 3");
            StringAssert.Contains("StreaksModeScreen(Clone)/gameStartButton", screen);
            Assert.AreEqual(crowns + 2 + 3, Stock(Currency.Crowns));
        }

        [Test]
        public void BackGoesHome()
        {
            OpenStreaks();
            game.Do("tap PopUpTriviathlonRules(Clone)/closeButton");
            var screen = game.Do("tap goBackButton");
            // The create game button belongs to home, so seeing it shows that back left streaks
            // mode.
            StringAssert.Contains("createGameButton", screen);
            StringAssert.DoesNotContain("StreaksModeScreen", screen);
        }
    }
}
