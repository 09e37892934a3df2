/*
 * Tests that the terms notice shows only for an EU culture and stays away once accepted, and that
 * a request made with an expired session still succeeds after it is renewed.
 */
using System.Globalization;
using System.Linq;
using GameServer;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Account
{
    public class TermsAndSessionTests
    {
        [TestCase("es-ES", true)]
        [TestCase("en-US", false)]
        public void TheTermsNoticeShowsOnLandingInTheEuUntilAccepted(string culture, bool shown)
        {
            var before = CultureInfo.CurrentCulture;
            // The current culture decides whether the notice shows, and clearing the cached data
            // makes the new culture take effect; the finally block restores the old one for later
            // tests.
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            CultureInfo.CurrentCulture.ClearCachedData();
            try
            {
                var game = Game.Start();
                var landing = game.Screen;
                if (shown)
                    game.Do("tap TermsAndConditionsPopup(Clone)/okButton");
                game.Quit();
                var again = Game.Start(keepPlayerPrefs: true);
                var next = again.Screen;
                again.Quit();

                Assert.That(landing.Contains("TermsAndConditionsPopup(Clone)/okButton"), Is.EqualTo(shown));
                StringAssert.Contains("LandingScreen(Clone)/emailLogInButton", next);
                StringAssert.DoesNotContain("TermsAndConditionsPopup", next);
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
                CultureInfo.CurrentCulture.ClearCachedData();
            }
        }

        [Test]
        public void AnExpiredSessionIsRenewedAndTheRequestGoesThrough()
        {
            var email = Game.NewEmail();
            var game = Game.Start();
            game.SignUp(email);
            long id;
            lock (Store.Gate)
            {
                id = Store.Users.Values.First(user => user.Email == email).Id;
                // Removing every session token for the user makes the session expire; ToList
                // copies the keys first so the dictionary is not changed while it is being
                // enumerated.
                foreach (var token in Store.Sessions.Where(session => session.Value == id).Select(session => session.Key).ToList())
                    Store.Sessions.Remove(token);
            }

            var settings = game.Do("tap tabs4.button");
            game.Quit();

            StringAssert.Contains("SettingsScreen(Clone)/accountEmail: " + email, settings);
            // No error dialog appears, so the renewal happened without the player noticing.
            StringAssert.DoesNotContain("ModalWidget", settings);
            lock (Store.Gate)
                Assert.That(Store.Sessions.Values, Does.Contain(id));
        }
    }
}
