/*
 * Tests a bomb trade in the minishop reached from the battle lobby. The player is given a gold
 * amount, and the bomb shows "+" while none is owned. After tapping it and confirming the
 * exchange, the Store and the label are checked. With 100 gold the trade expects 3 bombs, 10 gold
 * taken and the label "x3". With 5 gold nothing changes and the shop popup opens instead.
 */
using Garvotor.Fenix.BattleMode.Presentation;
using Garvotor.Fenix.BattleMode.UnityDelivery.Widget;
using Garvotor.Fenix.Minishop.UnityDelivery;
using Garvotor.Fenix.Shop.UnityDelivery;
using GameServer;
using NUnit.Framework;
using TMPro;
using UnityEngine.UI;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// The minishop (power-ups traded for gold) as the battle lobby shows it.
    /// </summary>
    public class MinishopTests
    {
        private Game game;

        [TearDown]
        public void EndGame() => game.End();

        [TestCase(100, true)]
        [TestCase(5, false)]
        public void ABombTradeGoesThroughOnlyWithEnoughGoldElseTheShopOpens(int gold, bool traded)
        {
            // Captured in the account callback so the user can be read from the Store after the
            // trade.
            long id = 0;
            game = Game.StartWithReturningPlayer(account =>
            {
                account.Items["gold"] = gold;
                id = account.Id;
            });
            game.Presenter<BattleModePresenter>().PresentLobby();
            Game.Wait(2);
            var bomb = Game.Find<PowerUpWidget>(game.View<UnityLobbyWidget>(), "bomb");
            Assert.IsTrue(Game.Find<Button>(bomb, "button").interactable);
            Assert.That(Game.Find<TMP_Text>(bomb, "text").text, Is.EqualTo("+"));

            Game.Tap(bomb, "button");
            Game.Wait(1);
            Game.Tap(game.View<MinishopBuyModal>(), "exchangeButton");
            Game.Wait(2);

            lock (Store.Gate)
            {
                // The user's item counts are read under the Store lock; a failed trade must leave
                // the bomb count at 0.
                Assert.That(Store.Users[id].Items["bomb"], Is.EqualTo(traded ? 3 : 0));
                Assert.That(Store.Users[id].Items["gold"], Is.EqualTo(traded ? gold - 10 : gold));
            }
            Assert.That(Game.Find<TMP_Text>(bomb, "text").text, Is.EqualTo(traded ? "x3" : "+"));
            // Only active shop popups are counted, since includeInactive is not passed.
            Assert.That(game.Main.GetComponentsInChildren<UnityShopPopupView>().Length, Is.EqualTo(traded ? 0 : 1), "the shop opens instead");
        }
    }
}
