/*
 * Checks the error alert shown when a request fails and what the game does next. The first test
 * breaks the API environment in player prefs before a tap. The second removes the player's devices
 * and sessions from the server store, so the next request is refused and the player is cleared.
 */
using System.Linq;
using Garvotor.Fenix.Shared.Core.Factories;
using GameServer;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Social
{
    public class ErrorTests
    {
        [TestCase("http://127.0.0.1:9/api", "TID_network_not_available")]
        [TestCase("/nothing", "TID_unknown_error")]
        public void AFailedRequestShowsTheCodesAlertAndOkGoesHome(string environment, string text)
        {
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            // A path-only case is joined to the test server's URL, while a full address is used as
            // given.
            PlayerPrefs.SetString("api_environment", environment.StartsWith("/") ? TestServer.Url + environment : environment);
            var alert = game.Do("tap tabs6.button");
            // The working environment is restored before ok is tapped, so the way home can reach
            // the server.
            PlayerPrefs.SetString("api_environment", TestServer.Url);
            var home = game.Do("tap ModalWidget(Clone)/okButton");
            game.Quit();

            StringAssert.Contains("ModalWidget(Clone)/title: TID_error", alert);
            StringAssert.Contains("ModalWidget(Clone)/text: " + text, alert);
            StringAssert.Contains("HomeScreen(Clone)/createGameButton [button]", home);
            StringAssert.DoesNotContain("ModalWidget(Clone)/title", home);
        }

        [Test]
        public void ASessionTheServerNoLongerKnowsShowsTheUnexpectedErrorAndClearsThePlayer()
        {
            var email = Game.NewEmail();
            var game = Game.Start();
            game.SignUp(email);
            lock (Store.Gate)
            {
                var user = Store.Users.Values.First(u => u.Email == email);
                user.Devices.Clear();
                // Every session of the player is removed. ToList copies them first, so the
                // dictionary is not changed while it is being enumerated.
                Store.Sessions.Where(s => s.Value == user.Id).ToList().ForEach(s => Store.Sessions.Remove(s.Key));
            }
            var alert = game.Do("tap tabs6.button");
            var signedIn = InfrastructureFactory.PlayerDetails().GetId().HasValue;
            game.Quit();

            StringAssert.Contains("ModalWidget(Clone)/text: TID_unknown_error", alert);
            Assert.IsFalse(signedIn);
        }
    }
}
