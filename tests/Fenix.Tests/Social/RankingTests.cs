/*
 * Opens the ranking from home, switches between its teams and users tabs and closes it. Each
 * screen dump is checked to confirm the ranking replaced home and that home came back after
 * closing.
 */
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Social
{
    public class RankingTests
    {
        [Test]
        public void TheRankingOpensFromHomeWithItsTwoTabsAndClosesBackToHome()
        {
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            var ranking = game.Do("tap rankingButton");
            game.Do("tap teamsTab.button");
            var players = game.Do("tap usersTab.button");
            var home = game.Do("tap FenixRankingScreen(Clone)/closeButton");
            game.Quit();

            StringAssert.Contains("FenixRankingScreen(Clone)/teamsTab.button [button]", ranking);
            // Home's create-game button must be absent while the ranking is open.
            StringAssert.DoesNotContain("createGameButton", ranking);
            StringAssert.Contains("FenixRankingScreen(Clone)/usersTab.button [button]", players);
            StringAssert.Contains("HomeScreen(Clone)/createGameButton [button]", home);
            StringAssert.DoesNotContain("FenixRankingScreen", home);
        }
    }
}
