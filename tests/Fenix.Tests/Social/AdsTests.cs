/*
 * Checks which ads the game asks to show around a lost classic turn, a lost streaks run with and
 * without the VIP pass, and misses in a battle. Ads hooks Unity's log for the duration of a play
 * action and keeps tagged lines, so each test can compare the exact sequence of show messages.
 * Interstitial builds the three messages expected for one interstitial at a placement. TearDown
 * leaves an open battle screen before quitting the game.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Fenix.Tests.Classic;
using Garvotor.Fenix.Tests.Streaks;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Garvotor.Fenix.Tests.Social
{
    public class AdsTests : ClassicTest
    {
        private Game game;

        [TearDown]
        public void End()
        {
            // A battle test can end with the battle screen open, so its close button is tapped
            // before quitting.
            if (game != null && game.Screen.Contains("BattleModeScreen(Clone)/closeButton"))
                game.Do("tap BattleModeScreen(Clone)/closeButton");
            game?.Quit();
            game = null;
            UnityPurchasing.EndSubscriptions();
        }

        /// <summary>What the ads stand-in was asked to show (loading and hiding left out) while play runs.</summary>
        private static List<string> Ads(Action play)
        {
            var ads = new List<string>();
            Application.LogCallback capture = (message, trace, type) =>
            {
                // Only lines with the ads prefix count, minus hide and request lines. Substring(6)
                // drops the six characters of "[Ads] ".
                if (message.StartsWith("[Ads] ") && !message.Contains("hide") && !message.Contains("Requesting"))
                    ads.Add(message.Substring(6));
            };
            Application.logMessageReceived += capture;
            try
            {
                play();
            }
            finally
            {
                // The handler is removed even when play throws, so later log lines are not
                // collected into this list.
                Application.logMessageReceived -= capture;
            }
            return ads;
        }

        /// <summary>
        /// Asks the VIP pass subscription checker directly whether the pass is active.
        /// </summary>
        private static bool Vip => AdsFactory.VipPassSubscriptionChecker().Check();

        private static string[] Interstitial(string placement)
        {
            return new[]
            {
                "Attempting to show interstitial: " + placement, "Interstitial shown: " + placement,
                "Interstitial shown and On Close executed: " + placement
            };
        }

        [Test]
        public void AMissedClassicTurnShowsTheInterstitialThenHomeShowsTheBanner()
        {
            var game = Play.Player();
            game.CreateRandomGame();
            game.SpinToQuestion();
            game.Answer(false);
            game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            string home = null;
            // Only the tap that declines the rating prompt is recorded. It must log the classic
            // interstitial first and then the home screen's banner.
            var ads = Ads(() => home = game.Do("tap rateNegativeButton"));

            CollectionAssert.AreEqual(new[]
            {
                "Attempting to show interstitial: ClassicGame", "Interstitial shown: ClassicGame",
                "Interstitial shown and On Close executed: ClassicGame",
                "Attempting to show banner: banner", "Banner shown: banner"
            }, ads);
            StringAssert.Contains("HomeScreen(Clone)/createGameButton [button]", home);
        }

        /// <summary>
        /// Opens streaks from the dock, dismisses the rules, starts a run and misses the first
        /// question. It then declines the other chance and returns the screen text after waiting.
        /// </summary>
        private string LoseAStreaksRun()
        {
            game.Do("tap nestedStreaksModeButton/button");
            game.Do("wait 2");
            game.Do("tap PopUpTriviathlonRules(Clone)/closeButton");
            game.Do("tap gameStartButton");
            StreaksJobTests.Answer(game, false);
            game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            return game.Do("wait 2");
        }

        [Test]
        public void ALostStreaksRunShowsTheInterstitialBeforeTheTryAgain()
        {
            game = Game.Start();
            game.SignUp(Game.NewEmail());
            string tryAgain = null;
            var ads = Ads(() => tryAgain = LoseAStreaksRun());

            CollectionAssert.AreEqual(Interstitial("StreaksMode"), ads);
            StringAssert.Contains("StreaksModeTryAgainPopUp(Clone)/tryAgainButton", tryAgain);
        }

        [Test]
        public void WithTheVipPassBoughtALostStreaksRunShowsNoInterstitial()
        {
            game = Game.Start();
            game.SignUp(Game.NewEmail());
            game.Do("tap tabs3.button");
            // The next purchase is paid, so buying the subscription item succeeds. The surrounding
            // taps open the shop and go back to the streaks tab.
            UnityPurchasing.PayNextPurchase();
            game.Do("tap subscriptionItemPrefab(Clone)/purchaseButton");
            game.Do("tap ShopPurchaseConfirmationPopup(Clone)/okButton");
            game.Do("tap tabs5.button");
            string tryAgain = null;
            var ads = Ads(() => tryAgain = LoseAStreaksRun());

            Assert.IsTrue(Vip);
            // With the pass active, the same loss logs no ad show, yet the try-again popup still
            // appears.
            CollectionAssert.IsEmpty(ads);
            StringAssert.Contains("StreaksModeTryAgainPopUp(Clone)/tryAgainButton", tryAgain);
        }

        /// <summary>A streak in the category ended by a miss, the other chance declined; back on the board.</summary>
        private void MissInBattle(int category)
        {
            game.Do("tap categoryButtons" + category + "/button");
            game.Do("tap proceedButton");
            // The other-chance popup does not always follow a miss, so it is closed only when the
            // screen text after the answer lists it.
            if (StreaksJobTests.Answer(game, false).Contains("AnotherChancePopUp(Clone)/closeButton"))
                game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            game.Do("wait 5");
        }

        [Test]
        public void ABattleShowsTheInterstitialAfterTheChancesTheRemoteConfigNames()
        {
            game = Game.Start();
            game.SignUp(Game.NewEmail());
            game.Do("tap battleButtonWidget/BattleButton");
            game.Do("wait 2");
            game.Do("tap PopUpBattleModeRules(Clone)/closeButton");
            game.Do("tap unityLobbyWidget/playButton");
            game.Do("wait 3");
            // The shipped duel_battle_ads_on_chances is "1,3": after the first used chance, not the second.
            var first = Ads(() => MissInBattle(0));
            var second = Ads(() => MissInBattle(1));
            var board = StreaksJobTests.Plain(game.Screen);

            CollectionAssert.AreEqual(Interstitial("BattleMode"), first);
            CollectionAssert.IsEmpty(second);
            // After two misses the board is expected to show 8 chances for the player.
            StringAssert.Contains("player1/playerChances: 8", board);
        }
    }
}
