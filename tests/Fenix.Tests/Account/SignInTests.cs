/*
 * Tests the sign-in paths: e-mail and password after a logout, password recovery, and Facebook
 * sign-in from two screens, each checked through the returned screen text.
 */
using Facebook.Unity;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Account
{
    public class SignInTests
    {
        [Test]
        public void AfterLogoutTheAddressAndItsPasswordSignInWhileAWrongPasswordOrMalformedAddressIsRefused()
        {
            var email = Game.NewEmail();
            var game = Game.Start();
            game.SignUp(email);
            // The new player has no password, so the helper sets secret1 on the way out and leaves
            // the game on the landing screen.
            AccountSettingsTests.LogOutSettingPassword(game, "secret1");

            game.Do("tap emailLogInButton");
            game.Do("type email not-an-address");
            var malformed = game.Do("tap okButton");
            game.Do("tap ModalWidget(Clone)/okButton");
            game.Do("type email " + email);
            game.Do("type password wrong1");
            var wrong = game.Do("tap okButton");
            game.Do("tap ModalWidget(Clone)/okButton");
            game.Do("type password secret1");
            // A wrong password and a malformed address each leave a dialog that is dismissed
            // before the next try.
            var home = game.Do("tap okButton");
            game.Quit();

            // Had a request gone out, the unknown address would have been offered a new account.
            StringAssert.Contains("TID_email_typo_title", malformed);
            StringAssert.DoesNotContain("TID_dialog_new_account", malformed);
            StringAssert.Contains("TID_error_invalid_password", wrong);
            StringAssert.Contains("createGameButton", home);
            StringAssert.Contains("nameLabel: @" + email.Split('@')[0], home);
        }

        [Test]
        public void RecoveringThePasswordIsConfirmedAndAskingAgainSoonIsRefused()
        {
            var email = Game.NewEmail();
            var game = Game.Start();
            game.SignUp(email);
            game.Quit();

            // A fresh start without kept prefs begins on the landing screen, where the e-mail
            // login is reached.
            game = Game.Start();
            game.Do("tap emailLogInButton");
            game.Do("type email " + email);
            var sent = game.Do("tap recoverPasswordTextButton");
            game.Do("tap ModalWidget(Clone)/okButton");
            // A second recovery right after the first is refused as too recent.
            var again = game.Do("tap recoverPasswordTextButton");
            game.Quit();

            StringAssert.Contains("TID_recover_password_success", sent);
            StringAssert.Contains("TID_password_reseted_recently", again);
        }

        /// <summary>
        /// A null prefix leaves no Facebook user set, so the sign-in is refused and the Facebook
        /// button stays on screen.
        /// </summary>
        [TestCase(false, "fb-", true)]
        [TestCase(true, "fb-", true)]
        [TestCase(false, null, false)]
        public void FacebookSignInFromLandingOrTheEmailScreenEndsOnHomeUnlessRefused(bool fromEmailScreen, string idPrefix, bool signsIn)
        {
            // A random name makes the nameLabel check match only this run's player.
            var name = "Fb " + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            FB.SetUser(idPrefix == null ? null : idPrefix + name, name);
            try
            {
                var game = Game.Start();
                if (fromEmailScreen)
                    game.Do("tap emailLogInButton");
                var screen = game.Do("tap facebookLogInButton");
                game.Quit();

                Assert.That(screen.Contains("nameLabel: " + name), Is.EqualTo(signsIn));
                Assert.That(screen.Contains("facebookLogInButton [button]"), Is.EqualTo(!signsIn));
            }
            finally
            {
                FB.SetUser(null);
            }
        }
    }
}
