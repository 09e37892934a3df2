/*
 * Drives the debug menu through screen commands and reads back what each page stored. It covers
 * the user line, the fake tag, the feature toggle list, session reset, language override, the
 * correct-answer toggle, a custom API environment and tutorial reset. Every test signs up a new
 * player first, and several put back what they changed before ending.
 */
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.DevelopmentTools;
using Garvotor.Fenix.Shared.Core.Factories;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Social
{
    public class DebugMenuTests
    {
        [Test]
        public void TheDebugMenuShowsTheUserSetsAFakeTagListsTheTogglesAndResetsTheSessionToLanding()
        {
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            // The id is read right after sign-up, so the menu's user line can be compared with it.
            var id = InfrastructureFactory.PlayerDetails().GetId().Value;
            var menu = game.Do("tap DebugMenu/toggle");
            game.Do("tap useFakeTag");
            game.Do("type fakeTag Z");
            var toggles = game.Do("type PageSelector Feature Toggles");
            var landing = game.Do("tap ResetSessionButton");
            // HasValue after the reset tells whether any player is still signed in; the test
            // expects none.
            var signedOut = InfrastructureFactory.PlayerDetails().GetId().HasValue;
            game.Quit();

            StringAssert.Contains("DebugMenu/UserId: UserId: " + id, menu);
            StringAssert.Contains("DebugMenu/Version: Version: 1.0-RC", menu);
            Assert.IsTrue(DebugStorage.UsingFakeTag());
            Assert.AreEqual("Z", DebugStorage.GetFakeTag().Value);
            StringAssert.IsMatch("DebugMenu/Pages1/toggleKeys: .*app_sharer_enabled_v2", toggles);
            StringAssert.Contains("LandingScreen(Clone)/emailLogInButton [button]", landing);
            Assert.IsFalse(signedOut);
            // Turns the fake tag off again, so later tests start without it.
            DebugStorage.UseFakeTag(false);
        }
    
        [Test]
        public void TheGeneralPageOverridesTheLanguageAndMarksTheCorrectAnswer()
        {
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            game.Do("tap DebugMenu/toggle");
            game.Do("type PageSelector General");
            game.Do("type LanguageSelectorDropdown French");
            var french = InfrastructureFactory.ApplicationLanguage().Get();
            game.Do("type LanguageSelectorDropdown Default");
            // Choosing Default after French is expected to leave no override at all.
            var overridden = InfrastructureFactory.ApplicationLanguage().HasOverride();
            var marked = game.Do("tap correctAnswerToggle");
            var showCorrectAnswer = DebugStorage.ShouldShowCorrectAnswer();
            // A second tap turns the correct-answer marking off again after its state was read.
            game.Do("tap correctAnswerToggle");
            game.Quit();

            Assert.AreEqual(LanguageCode.fr, french);
            Assert.IsFalse(overridden);
            StringAssert.Contains("correctAnswer/correctAnswerToggle [toggle on]", marked);
            Assert.IsTrue(showCorrectAnswer);
        }

        [Test]
        public void TheApiEnvironmentPageStoresTheChosenCustomUrl()
        {
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            game.Do("tap DebugMenu/toggle");
            var general = game.Do("type PageSelector General");
            var custom = game.Do("tap apiEnvironments/Custom");
            // The stored value has no spaces, so the spaces around the typed address are expected
            // to be trimmed.
            game.Do("type CustomInput  http://127.0.0.1:1/api ");
            var chosen = game.Do("tap SelectCustomInput");
            var apiEnvironment = PlayerPrefs.GetString("api_environment");
            game.Quit();
            // Points the client back at the test server after the custom environment was stored.
            TestServer.PointClient();

            // The custom input appears only after Custom is tapped, and disappears once the choice
            // is selected.
            StringAssert.DoesNotContain("apiEnvironments/CustomInput", general);
            StringAssert.Contains("apiEnvironments/CustomInput [input] ", custom);
            Assert.AreEqual("http://127.0.0.1:1/api", apiEnvironment);
            StringAssert.Contains("apiEnvironments/CustomPreview: http://127.0.0.1:1/api", chosen);
            StringAssert.DoesNotContain("apiEnvironments/CustomInput", chosen);
        }

        [Test]
        public void ResetTutorialShowsTheWelcomeAgainAtTheNextStart()
        {
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            game.Do("tap DebugMenu/toggle");
            game.Do("tap ResetTutorialButton");
            game.Quit();
            // Keeping player prefs keeps the player signed in, so the welcome shown comes from the
            // tutorial reset.
            game = Game.Start(keepPlayerPrefs: true);
            var home = game.Screen;
            game.Quit();

            StringAssert.Contains("willyMiddleRight.speech: TID_fenix_tutorial_welcome", home);
        }
    }
}
