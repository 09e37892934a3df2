/*
 * Checks power-ups and paid offers during a classic question: bomb, swap (skip), another chance,
 * extra time and double chance, each taken from stock when the account has some and otherwise paid
 * in gold. Accounts are prepared on the server with Play.SetUp before they sign in. The question
 * is answered through Play.Answer, and gold and stock are read afterwards from the home screen or
 * from the server's user.
 */
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Classic
{
    public class PowerUpTests : ClassicTest
    {
        [Test]
        public void ABombWithoutStockIsPaidInGoldAndLeavesTwoAnswers()
        {
            var game = Play.Player();
            game.CreateRandomGame();
            game.SpinToQuestion();
            // Without stock the bomb is paid in gold; the screen after it is kept to count the
            // answers left.
            var question = game.Do("tap bomb/button");
            game.Answer(false);
            game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            var home = game.Do("tap rateNegativeButton");
            // Splitting on "Answer/button" gives one piece more than the buttons: two buttons give
            // three pieces, 3 - 1 = 2; gold 95 is 5 below the 100 the declined another-chance case
            // keeps.
            Assert.AreEqual(2, question.Split("Answer/button").Length - 1);
            StringAssert.Contains("goldAmount: 95", home);
        }

        [Test]
        public void ASwapFromStockCostsNoGoldAndWithoutGoldABombLeadsToTheShop()
        {
            var me = Play.Account();
            Play.SetUp(me.Email, u =>
            {
                // No gold and one swap in stock, so the swap comes from stock and the bomb then
                // finds no gold.
                u.Items["gold"] = 0;
                u.Items["skip"] = 1;
            });
            var game = Play.Player(me.Email);
            game.CreateRandomGame();
            game.SpinToQuestion();
            // The swap puts up the step's power-up question, the one the server holds in
            // Spin[0].PowerUp.
            var swapped = game.Do("tap skip/button");
            var noGold = game.Do("tap bomb/button");
            // The screen after the right answer is expected to show the shop popup.
            var shop = game.Answer(true);
            var server = game.ServerGame();
            StringAssert.Contains("questionWidget/statement: " + server.Spin[0].PowerUp.Text, swapped);
            StringAssert.Contains("skip/stockText: 0", swapped);
            StringAssert.Contains("noMoreGoldAnimator [nomoregold]", noGold);
            StringAssert.Contains("MainCanvas/ShopPopup(Clone)/", shop);
        }

        [TestCase("acceptButton")]
        [TestCase("closeButton")]
        public void AnotherChanceAfterAWrongAnswerIsPaidInGoldOrDeclined(string button)
        {
            // A turn lost first starts the another-chance count (the uses repository outlives the
            // test's fresh install).
            var game = Play.Player();
            game.CreateRandomGame();
            game.SpinToQuestion();
            game.Answer(false);
            game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            game.Do("tap rateNegativeButton");
            game.CreateRandomGame();
            game.SpinToQuestion();
            game.Answer(false);
            var offer = game.Screen;
            var after = game.Do("tap AnotherChancePopUp(Clone)/" + button);
            var server = game.ServerGame();
            // The offer costs 10 gold: accepting takes 100 down to 90, and declining keeps 100.
            StringAssert.Contains("AnotherChancePopUp(Clone)/goldCost: 10", offer);
            if (button == "acceptButton")
            {
                // Accepting shows the step's second-chance question as the server holds it.
                StringAssert.Contains("questionWidget/statement: " + server.Spin[0].SecondChance.Text, after);
                game.Answer(false);
                StringAssert.Contains("goldAmount: 90", game.Do("tap rateNegativeButton"));
            }
            else
                StringAssert.Contains("goldAmount: 100", game.Do("tap rateNegativeButton"));
        }

        // Level 1 (one point) unlocks extra time and double chance.
        [TestCase(0, "ExtraTimePopupNew(Clone)/goldCost: 5", 95)]
        [TestCase(1, "ExtraTimePopupNew(Clone)/stockCost: x1", 100)]
        public void ExtraTimeOfferedAfterTimeUpIsPaidFromStockElseGoldAndTheQuestionGoesOn(int stock, string cost, int gold)
        {
            var me = Play.Account();
            Play.SetUp(me.Email, u =>
            {
                u.Points = 1;
                u.Items["extra_time"] = stock;
            });
            var game = Play.Player(me.Email);
            game.CreateRandomGame();
            game.SpinToQuestion();
            // WaitForTimeUp lets wall-clock time pass until the timer reads 0, so this test lasts
            // as long as a question's clock.
            var offer = game.WaitForTimeUp();
            var question = game.Do("tap ExtraTimePopupNew(Clone)/acceptButton");
            game.Answer(false);
            game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            var home = game.Do("tap rateNegativeButton");
            StringAssert.Contains(cost, offer);
            // After extra time is accepted, the clock is back at 15 and the answer buttons can be
            // tapped again.
            StringAssert.Contains("timerWidget.Text: 15", question);
            StringAssert.Contains("firstAnswer/button [button]", question);
            StringAssert.Contains("goldAmount: " + gold, home);
            // Stock ends at 0 either way: one in stock is used up, and with none the gold pays,
            // 100 to 95.
            Play.SetUp(me.Email, u => Assert.AreEqual(0, u.Items["extra_time"]));
        }

        [TestCase(0, 95)]
        [TestCase(1, 100)]
        public void ADoubleChanceLetsAWrongFirstPickTryAgainPaidFromStockElseGold(int stock, int gold)
        {
            var me = Play.Account();
            Play.SetUp(me.Email, u =>
            {
                u.Points = 1;
                u.Items["double_guess"] = stock;
            });
            var game = Play.Player(me.Email);
            game.CreateRandomGame();
            game.SpinToQuestion();
            // Double chance with no stock costs 5 gold (100 to 95); with one in stock, gold stays
            // at 100 and the stock drops to 0.
            game.Do("tap doubleGuess/button");
            // The wrong first pick does not end the question: a try-again message shows and three
            // answers remain.
            var retry = game.Answer(false);
            game.Answer(true);
            var board = game.Do("tap ratePositiveButton");
            StringAssert.Contains("feedbackWidget/message: TID_try_again", retry);
            // Four pieces from the split mean three answer buttons remain after the wrong pick.
            Assert.AreEqual(3, retry.Split("Answer/button").Length - 1);
            StringAssert.Contains("BoardScreen(Clone)/spinText: spinText active=spin", board);
            Play.SetUp(me.Email, u =>
            {
                Assert.AreEqual(gold, u.Items["gold"]);
                Assert.AreEqual(0, u.Items["double_guess"]);
            });
        }
    }
}
