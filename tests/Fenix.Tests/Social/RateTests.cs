using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Garvotor.Fenix.Shared.Core.Factories;
using GameServer;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Social
{
    public class RateTests
    {
        /// <summary>Serves these remote values on top of the current ones, refreshed as the Loader does.</summary>
        private static void RemoteConfig(string json)
        {
            var shipped = Environment.GetEnvironmentVariable("FENIX_REMOTE_CONFIG");
            var file = Path.GetTempFileName();
            File.WriteAllText(file, json);
            Environment.SetEnvironmentVariable("FENIX_REMOTE_CONFIG", file);
            var refreshed = false;
            FirebaseFeatureFactory.FeatureToggleService().Refresh().Subscribe(_ => refreshed = true);
            SpinWait.SpinUntil(() => refreshed, TimeSpan.FromSeconds(10));
            Environment.SetEnvironmentVariable("FENIX_REMOTE_CONFIG", shipped);
            File.Delete(file);
        }

        /// <summary>The shipped app_rater_since_day is 3: the third day playing is two days after joining.</summary>
        [TestCase(2, true)]
        [TestCase(1, false)]
        public void WithTheRaterOnItsPromptShowsAfterACrownFromTheConfiguredDay(int daysSinceJoin, bool shown)
        {
            var log = new List<string>();
            Application.LogCallback listen = (message, _, _) => log.Add(message);
            // A player past the tutorial: signed up without a password, then signed in on a fresh install.
            var email = Game.NewEmail();
            var game = Game.Start();
            game.Do("tap emailLogInButton");
            game.Do("type email " + email);
            game.Do("tap okButton");
            game.Do("tap ModalWidget(Clone)/okButton");
            game.Quit();
            game = Game.Start();
            game.LogIn(email);
            RemoteConfig("{\"app_rater_enabled\": true}");
            Application.logMessageReceived += listen;
            try
            {
                // The rater (Garvotor.AppRater) prompts at its second attempt: two crowns, each shown on home.
                for (var points = 1; points <= 2; points++)
                {
                    lock (Store.Gate)
                    {
                        var user = Store.Users.Values.Single(u => u.Email == email);
                        user.Created = Store.Now.AddDays(-daysSinceJoin);
                        user.Points = points;
                    }
                    game.Do("tap tabs3.button");
                    game.Do("tap tabs5.button");
                    game.Do("tap ProgressCharacterPopup(Clone)/continueButton");
                }
                game.Quit();
            }
            finally
            {
                Application.logMessageReceived -= listen;
                RemoteConfig("{\"app_rater_enabled\": false}");
            }

            Assert.AreEqual(shown, log.Any(message => message.StartsWith("AppRater: ")));
        }
    }
}
