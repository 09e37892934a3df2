using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests.EconomyJobs
{
    public class LivesTests
    {
        [Test]
        public void TheHeaderShowsTheStockAndALostLifeStartsTheCountdownAndTheFullLivesNotification()
        {
            var log = new List<string>();
            Application.LogCallback listen = (message, _, _) => log.Add(message);
            Application.logMessageReceived += listen;
            var game = Game.Start();
            var home = game.SignUp(Game.NewEmail());
            game.Do("tap BattleButton");
            game.Do("tap playButton");
            var lost = game.Do("tap BattleModeScreen(Clone)/closeButton");
            game.Quit();
            Application.logMessageReceived -= listen;

            StringAssert.Contains("UserHeader(Clone)/goldAmount: 100", home);
            StringAssert.Contains("livesCouterWidget/currentLivesText: 5", home);
            StringAssert.Contains("livesCouterWidget/timerText: TID_full", home);
            StringAssert.Contains("userProfileWidget/levelLabel: 0", home);
            StringAssert.Contains("livesCouterWidget/currentLivesText: 4", lost);
            StringAssert.Contains("livesCouterWidget/timerText: 10:01", lost);
            CollectionAssert.Contains(log, "[Notifications] schedule 'FullRefill' in 00:10:01: TID_lives_fill");
        }
    }
}
