/*
 * Drives the shop popup through a started game. One test presents it with arguments that pick the
 * not-enough-gold title and then closes it. The other opens it after a power-up is tapped without
 * gold. The game is kept in a field so TearDown can end it, and Game.Wait calls let frames pass
 * between taps and checks.
 */
using Garvotor.Fenix.AnotherChance.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Fenix.Shop.UnityDelivery;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// The shop popup over the current screen.
    /// </summary>
    public class ShopTests
    {
        private Game game;

        [TearDown]
        public void EndGame() => game.End();

        [Test]
        public void ThePopupShowsOverTheScreenAndClosingItHidesItAndTellsOnce()
        {
            game = Game.StartWithReturningPlayer();
            var shop = game.Presenter<ShopPopupPresenter>();
            var closes = 0;
            shop.OnClose.Subscribe(_ => closes++);

            // These arguments select the not-enough-gold header: the checks below expect it shown
            // and the shop title hidden.
            shop.Present(ShopLocation.ClassicMode, false, true);
            Game.Wait(1);
            var popup = game.View<UnityShopPopupView>();
            Assert.IsTrue(popup.gameObject.activeInHierarchy);
            Assert.IsTrue(Game.Find<Transform>(popup, "notEnoughGoldTitle").gameObject.activeSelf);
            Assert.IsFalse(Game.Find<Transform>(popup, "shopTitle").gameObject.activeSelf);

            Game.Tap(popup, "closeButton");
            Game.Wait(1);
            // After two rounds of presenting and closing, the count must still be 1, so OnClose is
            // expected to report only one close across both rounds.
            shop.Present(ShopLocation.ClassicMode);
            Game.Wait(1);
            Game.Tap(popup, "closeButton");
            Game.Wait(1);

            Assert.IsFalse(popup.gameObject.activeInHierarchy);
            Assert.That(closes, Is.EqualTo(1));
        }

        [Test]
        public void APowerUpWithoutGoldOpensTheShopOnceTheClassicTurnEnds()
        {
            // The account starts with zero gold, so the bomb power-up cannot be paid for.
            game = Game.StartWithReturningPlayer(account => account.Items["gold"] = 0);
            var group = ClassicQuestionTests.PresentFirstQuestion(game, out _);
            var question = game.View<UnityQuestionView>();

            Game.Tap(Game.Find<PowerUpWidget>(question, "bomb"), "button");
            Game.Wait(1);
            // Tapping the bomb must not bring the shop up during the turn: either no popup exists
            // yet or every one found is inactive.
            Assert.That(game.Main.GetComponentsInChildren<UnityShopPopupView>(true), Is.Empty.Or.All.Matches<UnityShopPopupView>(p => !p.gameObject.activeInHierarchy));
            // Picks a button whose index differs from the correct one: the second button when the
            // correct answer is 0, otherwise the first.
            var wrong = (int) group.DefaultQuestion.CorrectAnswer == 0 ? "secondAnswer" : "firstAnswer";
            Game.Tap(Game.Find<AnswerButton>(question, wrong), "button");
            Game.Wait(3);
            // Closing the other-chance modal ends the turn, and only then is the shop expected to
            // be showing.
            Game.Tap(game.View<AnotherChanceModal>(), "closeButton");
            Game.Wait(1);

            Assert.IsTrue(game.View<UnityShopPopupView>().gameObject.activeInHierarchy);
        }
    }
}
