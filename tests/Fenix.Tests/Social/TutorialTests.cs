using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Social
{
    public class TutorialTests
    {
        [Test]
        public void AFirstStartShowsTheHomeTutorialStepsAndTheNextStartDoesNotShowThemAgain()
        {
            var game = Game.Start();
            var welcome = game.SignUp(Game.NewEmail());
            var tapHere = game.Do("tap TutorialScreen(Clone)/button");
            game.Quit();
            var again = Game.Start(keepPlayerPrefs: true);
            var home = again.Screen;
            again.Quit();

            StringAssert.Contains("willyMiddleRight.speech: TID_fenix_tutorial_welcome", welcome);
            StringAssert.Contains("willyMiddleRight.speech: TID_fenix_tutorial_tap_here", tapHere);
            StringAssert.Contains("HomeScreen(Clone)/createGameButton [button]", home);
            StringAssert.DoesNotContain("TID_fenix_tutorial_welcome", home);
        }
    }
}
