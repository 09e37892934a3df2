/*
 * Tests that an e-mail sign-up reaches home, and that a later start with the kept player prefs
 * goes straight there without the landing screen.
 */
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Account
{
    public class SignUpTests
    {
        [Test]
        public void AnEmailSignUpEndsOnHomeAndTheNextStartGoesStraightThere()
        {
            var email = Game.NewEmail();
            var game = Game.Start();
            var home = game.SignUp(email);
            game.Quit();
            StringAssert.Contains("createGameButton", home);

            // The kept player prefs carry the session into the new start.
            var again = Game.Start(keepPlayerPrefs: true);
            var screen = again.Screen;
            again.Quit();
            StringAssert.Contains("createGameButton", screen);
            StringAssert.DoesNotContain("emailLogInButton [button]", screen);
        }
    }
}
