using Garvotor.Fenix.Shared.Core.Factories;
using NUnit.Framework;
using Module = SocialModule.Presentation.SocialModule;

namespace Garvotor.Fenix.Tests.Social
{
    public class TeamsTests
    {
        [Test]
        public void TheSocialModuleSetsTheHasTeamFlagAndTheTeamsBadgeSumsChatsAndItemRequests()
        {
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            var before = game.Screen;
            Module.UserHasClan.OnNext(true);
            Module.UnreadConversations.OnNext(2);
            Module.UnreadItemRequests.OnNext(1);
            var after = game.Do("wait 0.1");
            var hasTeam = InfrastructureFactory.PlayerDetails().HasTeam();
            var teams = game.Do("tap tabs2.button");
            Module.UserHasClan.OnNext(false);
            Module.UnreadConversations.OnNext(0);
            Module.UnreadItemRequests.OnNext(0);
            game.Quit();

            Assert.IsTrue(hasTeam);
            StringAssert.DoesNotContain("tabs2.badge", before);
            StringAssert.Contains("DockWidgetNew(Clone)/tabs2.badge/text: 3", after);
        }
    }
}
