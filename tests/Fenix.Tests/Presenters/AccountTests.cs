/*
 * Drives sign-in, sign-up and account settings through a Game started fresh for each test and
 * ended after it, typing into and tapping the views the presenters show. Results are read from the
 * modal texts the game shows, from local player details, and from the server's own user records.
 * Tests also change those records to set passwords, forget devices or give a country. Waits on
 * FrameLoop let requests finish before the assertions run.
 */
using System.Linq;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.Authentication.UnityDelivery.Views;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.PlayerSettings.Presentation;
using Garvotor.Fenix.PlayerSettings.UnityDelivery.Views;
using Garvotor.Fenix.Shared.Core.Factories;
using GameServer;
using NUnit.Framework;
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// Sign-in, sign-up and account settings, through the presenters and views Context builds.
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// Set by SetUp before each test and ended by TearDown after it.
        /// </summary>
        private Game game;

        [SetUp]
        public void StartGame() => game = Game.Start();

        [TearDown]
        public void EndGame() => game.End();

        /// <summary>
        /// Reads the server's record for this id under its lock; tests then change fields on the
        /// returned record directly.
        /// </summary>
        private static User ServerUser(long id)
        {
            lock (Store.Gate)
                return Store.Users[id];
        }

        [Test]
        public void SignInRefusesAMalformedEmailBeforeAnyRequest()
        {
            var authentication = game.Presenter<AuthenticationPresenter>();
            authentication.Present();

            // The e-mail has no '@', so the check fails before anything is sent.
            authentication.Login("no-at-sign.example");

            CollectionAssert.Contains(game.ModalTexts, "TID_email_typo_title");
            // The loader staying hidden shows that no request was made.
            Assert.IsFalse(game.View<ForegroundSpinnerLoaderView>().gameObject.activeSelf, "no request behind the loader");
        }

        [Test]
        public void SigningUpAnUnknownEmailCreatesTheAccountAndSignsIn()
        {
            var email = Game.NewEmail();

            var id = game.SignUp(email);

            Assert.That(ServerUser(id).Email, Is.EqualTo(email));
            Assert.That(InfrastructureFactory.PlayerDetails().GetEmail(), Is.EqualTo(email));
            Assert.IsFalse(game.View<AuthenticationView>().gameObject.activeSelf);
        }

        /// <summary>
        /// An empty password targets an unknown e-mail, which leads to the new-account dialog; a
        /// wrong one targets an existing account whose server password is set below.
        /// </summary>
        [TestCase("", "TID_dialog_new_account")]
        [TestCase("wrong-password", "TID_error_invalid_password")]
        public void ALoginErrorShowsItsMessage(string password, string message)
        {
            var email = Game.NewEmail();
            if (password != "")
            {
                // Sets the server password after sign-up, so logging in with "wrong-password"
                // fails on the password.
                ServerUser(game.SignUp(email)).Password = "right-password";
            }
            else
            {
                // The prefix keeps the address unknown to the server, since no sign-up used it.
                email = "unknown-" + email;
            }
            var authentication = game.Presenter<AuthenticationPresenter>();
            authentication.Present();

            authentication.Login(email, password);
            // Waits for the first modal, because the message depends on the server's answer.
            FrameLoop.RunUntil(() => game.ModalTexts.Length > 0);

            CollectionAssert.Contains(game.ModalTexts, message);
        }

        [Test]
        public void AnAccountWithAPasswordAsksForItAndSignsInWithIt()
        {
            var email = Game.NewEmail();
            var user = ServerUser(game.SignUp(email));
            user.Password = "right-password";
            // As on another device: the server knows this one no more.
            user.Devices.Clear();
            var authentication = game.Presenter<AuthenticationPresenter>();
            authentication.Present();
            var view = game.View<AuthenticationView>();

            Game.Find<TMP_InputField>(view, "email").text = email;
            Game.Tap(view, "okButton");
            // With the device forgotten, the server asks for the password, so the password page
            // must appear before the password is typed.
            FrameLoop.RunUntil(() => Game.Find<Transform>(view, "enterPasswordPage").gameObject.activeSelf);
            Game.Find<TMP_InputField>(view, "password").text = "right-password";
            Game.Tap(view, "okButton");
            FrameLoop.RunUntil(() => !view.gameObject.activeSelf);

            Assert.That(InfrastructureFactory.PlayerDetails().GetEmail(), Is.EqualTo(email));
        }

        /// <summary>
        /// Each case fails validation: an empty name, a 2-character name, a name with a space and
        /// '!', a 5-character password, an empty password with a non-empty repeat, and two
        /// passwords that differ.
        /// </summary>
        [TestCase("", "", "", "TID_error_username_required")]
        [TestCase("ab", "", "", "TID_username_minimum")]
        [TestCase("bad name!", "", "", "TID_error_invalid_username_format")]
        [TestCase("good_name", "short", "short", "TID_error_password_length")]
        [TestCase("good_name", "", "secret1", "TID_error_password_length")]
        [TestCase("good_name", "secret1", "secret2", "TID_error_passwords_not_match")]
        public void AccountSettingsRefuseAnInvalidNameOrPasswordWithoutSaving(string name, string password, string repeated, string message)
        {
            var id = game.SignUp();
            var before = ServerUser(id).Username;
            var view = OpenAccountSettings(id);

            Save(view, name, password, repeated);

            CollectionAssert.Contains(game.ModalTexts, message);
            // Waits before reading the server record, so that any save that was sent would have
            // time to change the name.
            Game.Wait(1);
            Assert.That(ServerUser(id).Username, Is.EqualTo(before));
        }

        [TestCase(false, "TID_update_profile_success")]
        [TestCase(true, "TID_username_already_registered")]
        public void AccountSettingsSaveANewNameUnlessTaken(bool taken, string message)
        {
            var other = ServerUser(game.SignUp()).Username;
            var id = game.SignUp();
            // "name_" plus the new id gives a name no other account holds, while the taken case
            // reuses the first account's name.
            var name = taken ? other : "name_" + id;
            var view = OpenAccountSettings(id);

            Save(view, name, "secret1", "secret1");
            FrameLoop.RunUntil(() => game.ModalTexts.Length > 0);

            CollectionAssert.Contains(game.ModalTexts, message);
            // The name is saved exactly when it was free.
            Assert.That(ServerUser(id).Username == name, Is.EqualTo(!taken));
        }

        private UserAccountSettingsView OpenAccountSettings(long id)
        {
            // Gives the server record a country before the settings screen loads it.
            ServerUser(id).Country = "ES";
            game.Presenter<UserAccountSettingsPresenter>().Present();
            var view = game.View<UserAccountSettingsView>();
            // Waits until the view is active before its fields are filled.
            FrameLoop.RunUntil(() => view.gameObject.activeSelf);
            return view;
        }

        private static void Save(UserAccountSettingsView view, string name, string password, string repeated)
        {
            Game.Find<TMP_InputField>(view, "userName").text = name;
            Game.Find<TMP_InputField>(view, "newPassword").text = password;
            Game.Find<TMP_InputField>(view, "repeatNewPassword").text = repeated;
            Game.Tap(view, "saveButton");
        }
    }
}
