/*
 * Tests the account settings by driving the game with text commands that tap or type into objects
 * by their path, then checking the screen text each Do returns. Some tests also read the server's
 * stored user record, always under Store.Gate. The assertions come after Quit, so the game is shut
 * down even when an assertion fails. LogOutSettingPassword is public and static so that other test
 * classes can reach the landing screen with a known password. FB.SetUser chooses the Facebook
 * identity for a test and is reset in a finally block so later tests start without one.
 */
using System.Linq;
using Facebook.Unity;
using GameServer;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Account
{
    public class AccountSettingsTests
    {
        /// <summary>
        /// Logout from settings by a player without a password: the set-password screen first, then
        /// landing once it is saved.
        /// </summary>
        public static string LogOutSettingPassword(Game game, string password)
        {
            // tabs4.button opens the settings screen, where closeSession sits.
            game.Do("tap tabs4.button");
            game.Do("tap closeSession");
            // For a player with no password, closeSession first shows a dialog whose ok leads to
            // the account screen with the password fields.
            game.Do("tap ModalWidget(Clone)/okButton");
            game.Do("type newPassword " + password);
            game.Do("type repeatNewPassword " + password);
            game.Do("tap saveButton");
            // The last tap returns the screen that follows, which is the landing screen once the
            // password is saved.
            return game.Do("tap ModalWidget(Clone)/okButton");
        }

        /// <summary>
        /// First throws when no user has the address, and the test then fails there instead of on a
        /// null.
        /// </summary>
        private static User ServerUser(string email)
        {
            lock (Store.Gate)
                return Store.Users.Values.First(user => user.Email == email);
        }

        [Test]
        public void LogoutAsksForAPasswordFirstWhenThereIsNoneAndConfirmsWhenThereIsOne()
        {
            var email = Game.NewEmail();
            var game = Game.Start();
            game.SignUp(email);
            game.Do("tap tabs4.button");
            // The player has no password yet, so this tap shows the must-set-password dialog
            // instead of a plain logout.
            var setPassword = game.Do("tap closeSession");
            var accountScreen = game.Do("tap ModalWidget(Clone)/okButton");
            game.Do("type newPassword secret1");
            game.Do("type repeatNewPassword secret1");
            game.Do("tap saveButton");
            var firstLanding = game.Do("tap ModalWidget(Clone)/okButton");
            // Logging back in by e-mail with secret1 shows that the password was saved on the
            // server.
            game.Do("tap emailLogInButton");
            game.Do("type email " + email);
            game.Do("type password secret1");
            game.Do("tap okButton");
            game.Do("tap tabs4.button");
            // With a password set, the same button only asks to confirm the exit.
            var confirmation = game.Do("tap closeSession");
            var secondLanding = game.Do("tap ModalWidget(Clone)/okButton");
            game.Quit();

            StringAssert.Contains("TID_must_set_pass_title", setPassword);
            StringAssert.Contains("UserAccountScreen(Clone)/newPassword [input]", accountScreen);
            StringAssert.Contains("LandingScreen(Clone)/emailLogInButton", firstLanding);
            StringAssert.Contains("TID_confirm_exit_app", confirmation);
            StringAssert.Contains("LandingScreen(Clone)/emailLogInButton", secondLanding);
        }

        /// <summary>
        /// Unlinking logs in again by e-mail without a password, also for an account that has one.
        /// </summary>
        [TestCase(false)]
        [TestCase(true)]
        public void FacebookIsLinkedFromAccountSettingsAndUnlinkedAgain(bool withPassword)
        {
            var email = Game.NewEmail();
            var game = Game.Start();
            game.SignUp(email);
            // The fb- prefix plus the address gives each run its own Facebook id, which is
            // compared with the server record further down.
            FB.SetUser("fb-" + email, "Linked Name");
            try
            {
                game.Do("tap tabs4.button");
                if (withPassword)
                {
                    // The password is set through the account screen, so closeSession is never
                    // used and the player stays logged in.
                    game.Do("tap accountButton");
                    game.Do("type newPassword secret1");
                    game.Do("type repeatNewPassword secret1");
                    game.Do("tap saveButton");
                    game.Do("tap ModalWidget(Clone)/okButton");
                }
                game.Do("tap accountButton");
                var confirmation = game.Do("tap fbButton");
                game.Do("tap ModalWidget(Clone)/okButton");
                // The wait lets the link request finish, and the screen it returns should show the
                // linked name and the unlink button.
                var linked = game.Do("wait 4");
                // The server record is read between linking and unlinking, while it should still
                // hold the Facebook id.
                var facebookId = ServerUser(email).FacebookId;
                game.Do("tap facebookUnlinkButton");
                game.Do("tap ModalWidget(Clone)/okButton");
                var unlinked = game.Do("wait 4");
                game.Quit();

                StringAssert.Contains("TID_are_you_sure_to_link " + email, confirmation);
                StringAssert.Contains("facebookUnlinkButton [button]", linked);
                StringAssert.Contains("facebookName: Linked Name", linked);
                Assert.That(facebookId, Is.EqualTo("fb-" + email));
                StringAssert.Contains("fbButton [button]", unlinked);
                StringAssert.DoesNotContain("facebookUnlinkButton", unlinked);
                Assert.IsNull(ServerUser(email).FacebookId);
            }
            finally
            {
                // The Facebook user is cleared even on failure so that later tests do not sign in
                // with it.
                FB.SetUser(null);
            }
        }

        [Test]
        public void SettingsTogglesAreSavedWhenTheScreenClosesAndReadBackOnTheNextVisit()
        {
            var email = Game.NewEmail();
            var game = Game.Start();
            game.SignUp(email);
            game.Do("tap tabs4.button");
            // Each toggle starts on and one tap turns it off, which is why the tapped ones are
            // expected without [SliderOn] while the untouched notificationSound keeps it.
            foreach (var toggle in new[] {"sound", "mailNews", "facebookShowMyName", "facebookShowMyPhoto"})
                game.Do("tap SettingsScreen(Clone)/" + toggle);
            // Switching to another tab closes the settings screen, and closing it is what saves
            // the toggles.
            game.Do("tap tabs2.button");
            game.Quit();

            // With the player prefs kept, the second start is still logged in and reads the
            // settings back.
            var again = Game.Start(keepPlayerPrefs: true);
            var screen = again.Do("tap tabs4.button");
            again.Quit();

            var user = ServerUser(email);
            // All three server flags must now be false, matching the toggles that were turned off.
            Assert.IsFalse(user.MailNews || user.ShowFacebookName || user.ShowFacebookPicture);
            // Trim removes a trailing carriage return, so each whole line can be compared exactly
            // and an extra state tag fails the match.
            var lines = screen.Split('\n').Select(line => line.Trim()).ToList();
            CollectionAssert.Contains(lines, "MainCanvas/SettingsScreen(Clone)/notificationSound [button] [SliderOn]");
            foreach (var toggle in new[] {"sound", "mailNews", "facebookShowMyName", "facebookShowMyPhoto"})
                CollectionAssert.Contains(lines, "MainCanvas/SettingsScreen(Clone)/" + toggle + " [button]");
        }

        [Test]
        public void AccountSettingsRefuseATakenOrInvalidNameAndSaveANameCountryAndPassword()
        {
            // A sign-up takes the part of the address before @ as its user name, so typing that
            // part later hits a name that is already taken.
            var taken = Game.NewEmail();
            var first = Game.Start();
            first.SignUp(taken);
            first.Quit();
            var email = Game.NewEmail();
            var game = Game.Start();
            game.SignUp(email);
            game.Do("tap tabs4.button");
            // Opened once for a logout and left: the later visit saves a password without logging out.
            game.Do("tap closeSession");
            game.Do("tap ModalWidget(Clone)/okButton");
            game.Do("tap backButton");
            game.Do("tap accountButton");

            game.Do("type userName " + taken.Split('@')[0]);
            var takenAlert = game.Do("tap saveButton");
            game.Do("tap ModalWidget(Clone)/okButton");
            // A space and an exclamation mark make this name invalid.
            game.Do("type userName bad name!");
            var invalidAlert = game.Do("tap saveButton");
            game.Do("tap ModalWidget(Clone)/okButton");
            // The name is built from the fresh address so it differs from the taken one, and
            // Substring needs the address to have at least eleven characters.
            var name = "n" + email.Substring(1, 10);
            game.Do("type userName " + name);
            game.Do("type newPassword pass123");
            game.Do("type repeatNewPassword pass123");
            // The country list is searched for the row whose name reads Spain: a line such as
            // ROW/name: Spain has its suffix cut off, leaving ROW, and then ROW/button is tapped.
            var spain = game.Do("tap countryButton").Split('\n').First(line => line.EndsWith("/name: Spain"));
            game.Do("tap " + spain.Substring(0, spain.Length - "/name: Spain".Length) + "/button");
            game.Do("tap saveButton");
            // Closing the saved dialog returns to the settings screen, whose accountName line
            // shows the new name.
            var settings = game.Do("tap ModalWidget(Clone)/okButton");
            var account = game.Do("tap accountButton");
            game.Quit();

            StringAssert.Contains("TID_username_already_registered", takenAlert);
            StringAssert.Contains("TID_error_invalid_username_format", invalidAlert);
            StringAssert.Contains("accountName: @" + name, settings);
            StringAssert.Contains("userName [input] " + name, account);
            StringAssert.Contains("countryName: Spain", account);
            // The server stores the password as it was typed.
            Assert.That(ServerUser(email).Password, Is.EqualTo("pass123"));
        }
    }
}
