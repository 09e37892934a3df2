using System.Collections.Generic;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Fenix.Tests.Classic;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Social
{
    public class AdsTests : ClassicTest
    {
        [Test]
        public void AMissedClassicTurnShowsTheInterstitialThenHomeShowsTheBannerUnlessVip()
        {
            var ads = new List<string>();
            Application.LogCallback capture = (message, trace, type) =>
            {
                if (message.StartsWith("[Ads] ") && !message.Contains("hide"))
                    ads.Add(message.Substring(6));
            };
            var game = Play.Player();
            game.CreateRandomGame();
            game.SpinToQuestion();
            game.Answer(false);
            game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            Application.logMessageReceived += capture;
            var home = game.Do("tap rateNegativeButton");
            Application.logMessageReceived -= capture;
            // The store's VIP pass outlives a reinstall, so a pass bought earlier in this process holds.
            var vip = AdsFactory.VipPassSubscriptionChecker().Check();

            CollectionAssert.AreEqual(vip ? new string[0] : new[]
            {
                "Attempting to show interstitial: ClassicGame", "Interstitial shown: ClassicGame",
                "Interstitial shown and On Close executed: ClassicGame",
                "Attempting to show banner: banner", "Banner shown: banner"
            }, ads);
            StringAssert.Contains("HomeScreen(Clone)/createGameButton [button]", home);
        }
    }
}
