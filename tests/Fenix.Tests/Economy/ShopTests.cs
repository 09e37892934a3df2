/*
 * Drives the running game through its shop tab by tapping object paths, and checks the text each
 * step returns. The catalogue lists bundles and products, a purchase made without a paid billing
 * response is declined, and only the purchase made after UnityPurchasing.PayNextPurchase is
 * granted or validated. Each test signs up a new e-mail first and quits the game before asserting,
 * so the assertions read only the captured texts.
 */
using NUnit.Framework;
using UnityEngine.Purchasing;

namespace Garvotor.Fenix.Tests.EconomyJobs
{
    public class ShopTests
    {
        /// <summary>
        /// Path of the first standard product's purchase button; the gold assertions below show
        /// this pack adds 100 gold.
        /// </summary>
        private const string GoldSmall = "productsContainer/standardProductPrefab(Clone)/purchaseButton";

        [Test]
        public void TheShopTabListsTheCatalogueAndOnlyAPaidPurchaseGrantsGold()
        {
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            var shop = game.Do("tap tabs3.button");
            // Tapped before any payment is arranged, so this attempt is declined and its popup
            // must be dismissed with okButton before the next tap.
            var unpaid = game.Do("tap " + GoldSmall);
            game.Do("tap ShopPurchaseConfirmationPopup(Clone)/okButton");
            UnityPurchasing.PayNextPurchase();
            var paid = game.Do("tap " + GoldSmall);
            game.Quit();

            StringAssert.Contains("standardBundlePrefab(Clone)/nameText: TID_Power-ups pack", shop);
            StringAssert.Contains("standardProductPrefab(Clone)#2/amountText: 600", shop);
            StringAssert.Contains("ShopPurchaseConfirmationPopup(Clone)/text: PaymentDeclined", unpaid);
            StringAssert.Contains("stockBarWidget/goldAmountText: 100", unpaid);
            // The balance is 100 after the declined tap and 200 after the paid one, so only the
            // paid tap adds gold, exactly 100.
            StringAssert.Contains("stockBarWidget/goldAmountText: 200", paid);
            StringAssert.DoesNotContain("TID_error", paid);
        }

        [Test]
        public void OnlyAPaidVipPassIsValidatedByTheServerAndLeavesTheShopWithoutTheOffer()
        {
            const string vipPass = "productsContainer/subscriptionProductPrefab(Clone)/optionsContainer/subscriptionItemPrefab(Clone)/purchaseButton";
            var game = Game.Start();
            game.SignUp(Game.NewEmail());
            game.Do("tap tabs3.button");
            var unpaid = game.Do("tap " + vipPass);
            game.Do("tap ShopPurchaseConfirmationPopup(Clone)/okButton");
            UnityPurchasing.PayNextPurchase();
            var paid = game.Do("tap " + vipPass);
            // Dismissing this confirmation returns to the shop, whose text must then no longer
            // hold the subscription button path.
            var vip = game.Do("tap ShopPurchaseConfirmationPopup(Clone)/okButton");
            game.Quit();
            UnityPurchasing.EndSubscriptions();

            StringAssert.Contains("ShopPurchaseConfirmationPopup(Clone)/text: PaymentDeclined", unpaid);
            StringAssert.Contains(vipPass, unpaid);
            StringAssert.Contains("ShopPurchaseConfirmationPopup(Clone)/text: TID_purchase_confirmed", paid);
            StringAssert.DoesNotContain(vipPass, vip);
        }
    }
}
