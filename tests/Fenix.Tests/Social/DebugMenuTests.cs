using Garvotor.Fenix.DevelopmentTools;
using Garvotor.Fenix.Shared.Core.Factories;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Social
{
    public class DebugMenuTests
    {
        [Test]
        public void TheDebugMenuShowsTheUserSetsAFakeTagListsTheTogglesAndResetsTheSessionToLanding()
        {
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            var id = InfrastructureFactory.PlayerDetails().GetId().Value;
            var menu = game.Do("tap DebugMenu/toggle");
            game.Do("tap useFakeTag");
            game.Do("type fakeTag Z");
            var toggles = game.Do("type PageSelector Feature Toggles");
            var landing = game.Do("tap ResetSessionButton");
            var signedOut = InfrastructureFactory.PlayerDetails().GetId().HasValue;
            game.Quit();

            StringAssert.Contains("DebugMenu/UserId: UserId: " + id, menu);
            StringAssert.Contains("DebugMenu/Version: Version: 1.0-RC", menu);
            Assert.IsTrue(DebugStorage.UsingFakeTag());
            Assert.AreEqual("Z", DebugStorage.GetFakeTag().Value);
            StringAssert.IsMatch("DebugMenu/Pages1/toggleKeys: .*app_sharer_enabled_v2", toggles);
            StringAssert.Contains("LandingScreen(Clone)/emailLogInButton [button]", landing);
            Assert.IsFalse(signedOut);
            DebugStorage.UseFakeTag(false);
        }
    }
}
