/*
 * Walks the tutorial through the text screen, pressing the overlay's button at each step and
 * checking which speech each step shows. Restarts that keep PlayerPrefs show that a finished
 * tutorial is not shown again. The debug menu toggle turns the tutorial off. The Game is kept in a
 * field so that TearDown quits it even when an assertion fails part way through a test.
 */
using System.Linq;
using Garvotor.Fenix.Tests.Classic;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Social
{
    public class TutorialTests
    {
        /// <summary>
        /// Set by each test and quit by End. The null check there covers a test that fails before
        /// it starts a game.
        /// </summary>
        private Game game;

        [TearDown]
        public void End() => game?.Quit();

        /// <summary>Taps the overlay's button, which stands over the control the step points at.</summary>
        private string Next() => game.Do("tap TutorialScreen(Clone)/button");

        [Test]
        public void AFirstStartShowsTheHomeTutorialStepsAndTheNextStartDoesNotShowThemAgain()
        {
            game = Game.Start();
            var welcome = game.SignUp(Game.NewEmail());
            var tapHere = Next();
            game.Quit();
            // Keeping PlayerPrefs keeps the stored session and tutorial progress, so home opens
            // without the welcome step.
            game = Game.Start(keepPlayerPrefs: true);
            var home = game.Screen;

            StringAssert.Contains("willyMiddleRight.speech: TID_fenix_tutorial_welcome", welcome);
            StringAssert.Contains("willyMiddleRight.speech: TID_fenix_tutorial_tap_here", tapHere);
            StringAssert.Contains("HomeScreen(Clone)/createGameButton [button]", home);
            StringAssert.DoesNotContain("TID_fenix_tutorial_welcome", home);
        }

        [Test]
        public void AFirstGameShowsTheCreationBoardQuestionAndAnotherChanceStepsOnce()
        {
            game = Game.Start();
            game.SignUp(Game.NewEmail());
            // Each Next moves the tutorial forward by one step. Only some of the screens in
            // between are checked.
            Next();
            var creation = Next();
            Next();
            var board = Next();
            Next();
            game.Do("wait 5");
            game.Do("tap proceedButton");
            // The first wrong answer is the tutorial's: the right one is shown and the turn counts as right.
            var freeHelp = game.Answer(false);
            Next();
            var crownCharge = game.Do("tap ratePositiveButton");
            Next();
            game.SpinToQuestion();
            // A wrong answer in the next turn shows the another chance step on top of its popup.
            var anotherChance = game.Answer(false);
            var continued = Next();
            // After the chance was taken, a right answer and a rating close this turn, so the next
            // spin starts a new turn.
            game.Answer(true);
            game.Do("tap ratePositiveButton");
            game.SpinToQuestion();
            // A third wrong answer shows the popup again, but without the overlay, because that
            // step is shown only once.
            var secondChance = game.Answer(false);

            StringAssert.Contains("willyBottomLeft.speech: TID_fenix_tutorial_select_opponent", creation);
            StringAssert.Contains("willyBottomLeft.speech: TID_fenix_tutorial_spin_wheel", board);
            StringAssert.Contains("willyMiddleLeft.speech: TID_fenix_tutorial_help_you", freeHelp);
            StringAssert.Contains("willyMiddleRight.speech: TID_fenix_tutorial_three_answers", crownCharge);
            StringAssert.Contains("willyMiddleRight.speech: TID_fenix_tutorial_another_chance", anotherChance);
            StringAssert.Contains("AnotherChancePopUp(Clone)/acceptButton", anotherChance);
            // The overlay's button stood over the popup's continue button: the chance is taken.
            StringAssert.DoesNotContain("AnotherChancePopUp", continued);
            StringAssert.Contains("firstAnswer/button [button]", continued);
            StringAssert.Contains("AnotherChancePopUp(Clone)/acceptButton", secondChance);
            StringAssert.DoesNotContain("TutorialScreen", secondChance);
        }

        [Test]
        public void ALevelUpShowsTheProgressStepsAndTheDebugToggleTurnsTheTutorialOff()
        {
            var email = Game.NewEmail();
            game = Game.Start();
            game.SignUp(email);
            // Quitting and starting again with the same PlayerPrefs signs the player back in, and
            // then the server's points are changed for the level-up.
            game.Quit();
            game = Game.Start(keepPlayerPrefs: true);
            Play.SetUp(email, user => user.Points = 1);
            game.Do("tap tabs3.button");
            var levelUp = game.Do("tap tabs5.button");
            var reachLevels = Next();
            var collection = Next();
            var home = Next();
            // The debug menu is opened, its General page is selected, and the tutorial toggle is
            // switched from on to off. After the menu is closed, game creation opens without an
            // overlay.
            game.Do("tap DebugMenu/toggle");
            var general = game.Do("type PageSelector General");
            var off = game.Do("tap tutorialToggle");
            game.Do("tap DebugMenu/toggle");
            var creation = game.Do("tap createGameButton");

            StringAssert.Contains("ProgressCharacterPopup(Clone)/statusText: TID_you_unlocked", levelUp);
            StringAssert.Contains("willyMiddleLeft.speech: TID_fenix_tutorial_trivies", levelUp);
            StringAssert.Contains("willyMiddleRight.speech: TID_fenix_tutorial_reach_new_levels", reachLevels);
            StringAssert.Contains("willyBottomLeft.speech: TID_fenix_tutorial_trivy_collection", collection);
            StringAssert.DoesNotContain("TutorialScreen", home);
            StringAssert.Contains("tutorial/tutorialToggle [toggle on]", general);
            StringAssert.Contains("tutorial/tutorialToggle [toggle off]", off);
            StringAssert.Contains("gameCreationView/randomOponentButton [button]", creation);
            StringAssert.DoesNotContain("TutorialScreen", creation);
        }
    }
}
