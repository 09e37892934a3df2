/*
 * Trades a new user's gold for bombs in the category popup's mini-shop until the gold is gone,
 * then checks that the next exchange opens the shop instead.
 */
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.EconomyJobs
{
    public class MinishopTests
    {
        [Test]
        public void TheCategoryPopupTradesGoldForBombsUntilTheGoldRunsOutAndThenOpensTheShop()
        {
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            game.Do("tap createGameButton");
            game.Do("tap randomOponentButton");
            game.Do("tap gameCreationView/createGameButton");
            game.Do("tap spinButton");
            game.Do("wait 5");
            game.Do("tap powerUpsMiniShop/bomb/button");
            var traded = game.Do("tap exchangeButton");
            // The first trade shows that each exchange costs 10 gold and gives 3 bombs (x90, x3).
            // Nine more trades take the gold from 90 to 0 and the bombs to 30.
            for (var gold = 90; gold > 0; gold -= 10)
            {
                game.Do("tap powerUpsMiniShop/bomb/button");
                game.Do("tap exchangeButton");
            }
            game.Do("tap powerUpsMiniShop/bomb/button");
            // With no gold left, the exchange opens the shop, and the bombs stay at 30.
            var broke = game.Do("tap exchangeButton");
            game.Quit();

            StringAssert.Contains("CategoryPopup(Clone)/powerUpsMiniShop/gold/text: x90", traded);
            StringAssert.Contains("CategoryPopup(Clone)/powerUpsMiniShop/bomb/text: x3", traded);
            StringAssert.Contains("CategoryPopup(Clone)/powerUpsMiniShop/bomb/text: x30", broke);
            StringAssert.Contains("ShopPopup(Clone)/shopContainer", broke);
        }
    }
}
