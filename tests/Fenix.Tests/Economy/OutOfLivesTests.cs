/*
 * Starts a game with no lives and a chosen amount of gold. One test checks what paying for a
 * refill does; the other checks that the streaks and battle modes also open the out-of-lives
 * popup.
 */
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.EconomyJobs
{
    public class OutOfLivesTests
    {
        /// <summary>Signs up, then the server takes every life and leaves this much gold; a new start shows it.</summary>
        public static Game WithoutLives(int gold)
        {
            return Game.SignedUpAndChanged(user =>
            {
                user.Lives = 0;
                user.Items["gold"] = gold;
            }, out _);
        }

        /// <summary>
        /// With 100 gold the refill is paid and leaves 70. With 20 the gold is not enough, so the
        /// shop opens and the gold stays at 20.
        /// </summary>
        [TestCase(100, "currentLivesText: 5", "goldAmount: 70")]
        [TestCase(20, "ShopPopup(Clone)/closeButton", "goldAmount: 20")]
        public void PayingToRefillFillsTheLivesWithEnoughGoldAndOpensTheShopWithout(int gold, string shown, string header)
        {
            var game = WithoutLives(gold);
            var popup = game.Do("tap createGameButton");
            var paid = game.Do("tap payToRefillButton");
            game.Quit();

            StringAssert.Contains("currentLivesText: 0", popup);
            StringAssert.Contains("payToRefillButton", popup);
            StringAssert.Contains(shown, paid);
            StringAssert.Contains(header, paid);
        }

        [TestCase("tap nestedStreaksModeButton/button;wait 2;tap PopUpTriviathlonRules(Clone)/closeButton;tap gameStartButton")]
        [TestCase("tap battleButtonWidget/BattleButton;wait 2;tap PopUpBattleModeRules(Clone)/closeButton;tap unityLobbyWidget/playButton")]
        public void StreaksAndBattleOpenTheOutOfLivesPopupToo(string taps)
        {
            var game = WithoutLives(100);
            string popup = null;
            // The taps run in order, and only the screen after the last one is checked.
            foreach (var tap in taps.Split(';'))
                popup = game.Do(tap);
            game.Quit();

            StringAssert.Contains("currentLivesText: 0", popup);
            StringAssert.Contains("payToRefillButton", popup);
        }
    }
}
