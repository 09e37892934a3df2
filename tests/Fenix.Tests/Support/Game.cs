using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Garvotor.Fenix.Shared.Core.Factories;
using Example;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Garvotor.Fenix.Tests
{
    /// <summary>
    /// The whole game started as the README's start does (the example's scenes against the server
    /// stand-in), played through the text screen's commands.
    /// </summary>
    public class Game
    {
        private readonly List<GameObject> before;

        private Game()
        {
            before = SceneManager.GetActiveScene().GetRootGameObjects().ToList();
        }

        /// <summary>
        /// A fresh install unless keepPlayerPrefs: then the stored session is found again.
        /// </summary>
        public static Game Start(bool keepPlayerPrefs = false)
        {
            if (!keepPlayerPrefs)
                PlayerPrefs.DeleteAll();
            // As in a new process: the tutorial publisher (one per process) would keep every earlier
            // start's tutorial presenter as a handler, and those complete a step before it shows.
            typeof(InfrastructureFactory).GetField("tutorialEventPublisher", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, null);
            var game = new Game();
            Scenes.SetPlayerSettings(TestServer.Url, null);
            Scenes.Open();
            TextScreen.Settle();
            return game;
        }

        public string Screen => TextScreen.Render();

        /// <summary>
        /// Runs a text-screen command (tap PATH, type PATH TEXT, wait SECONDS) and lets the game settle.
        /// </summary>
        public string Do(string command)
        {
            var refused = TextScreen.Do(command);
            Assert.IsNull(refused, command);
            TextScreen.Settle();
            return Screen;
        }

        /// <summary>
        /// E-mail sign-up from the landing screen, as a player does it; ends on home.
        /// </summary>
        public string SignUp(string email, string password = "secret1")
        {
            Do("tap emailLogInButton");
            Do("type email " + email);
            Do("type password " + password);
            Do("tap okButton");
            return Do("tap ModalWidget(Clone)/okButton");
        }

        /// <summary>
        /// E-mail sign-in of an existing account from the landing screen (no tutorial); ends on home.
        /// </summary>
        public string LogIn(string email)
        {
            Do("tap emailLogInButton");
            Do("type email " + email);
            return Do("tap okButton");
        }

        /// <summary>
        /// A new account signed up, then changed on the server; the start after it shows the change.
        /// </summary>
        public static Game SignedUpAndChanged(Action<GameServer.User> change, out GameServer.User user)
        {
            var email = NewEmail();
            var first = Start();
            first.SignUp(email);
            first.Quit();
            lock (GameServer.Store.Gate)
            {
                user = GameServer.Store.Users.Values.Single(u => u.Email == email);
                change(user);
            }
            return Start(keepPlayerPrefs: true);
        }

        public static string NewEmail()
        {
            return "p" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
        }

        /// <summary>
        /// Closes the scenes, as quitting does.
        /// </summary>
        public void Quit()
        {
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects().Except(before))
                UnityEngine.Object.Destroy(root);
            FrameLoop.Tick();
        }
    }
}
