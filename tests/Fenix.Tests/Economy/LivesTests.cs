/*
 * Runs the game end to end against the in-process game server and follows the lives widget through
 * three states. After sign-up the stock is full; leaving a battle loses one life, starts its
 * countdown and schedules the full-refill notification; once the refill time has passed, the life
 * is back.
 */
using System.Collections.Generic;
using System.Threading;
using GameServer;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests.EconomyJobs
{
    public class LivesTests
    {
        [Test]
        public void TheHeaderShowsTheStockAndALostLifeStartsTheCountdownAndTheFullLivesNotificationAndComesBack()
        {
            var log = new List<string>();
            // Collects every Unity log message, so the scheduled notification can be found in the
            // log.
            Application.LogCallback listen = (message, _, _) => log.Add(message);
            Application.logMessageReceived += listen;
            var interval = Economy.SecondsBetweenRefills;
            // Refills are shortened to 2 seconds for this run. The finally block restores the old
            // interval and removes the log listener even if a step throws, so later tests are
            // unaffected.
            Economy.SecondsBetweenRefills = 2;
            string home, lost, back;
            try
            {
                var game = Game.Start();
                home = game.SignUp(Game.NewEmail());
                game.Do("tap BattleButton");
                game.Do("tap playButton");
                lost = game.Do("tap BattleModeScreen(Clone)/closeButton");
                // Waits 3.5 seconds of real time, past the 00:03 countdown shown after the loss.
                Thread.Sleep(3500);
                back = game.Do("wait 1");
                game.Quit();
            }
            finally
            {
                Economy.SecondsBetweenRefills = interval;
                Application.logMessageReceived -= listen;
            }

            StringAssert.Contains("UserHeader(Clone)/goldAmount: 100", home);
            StringAssert.Contains("livesCouterWidget/currentLivesText: 5", home);
            StringAssert.Contains("livesCouterWidget/timerText: TID_full", home);
            StringAssert.Contains("userProfileWidget/levelLabel: 0", home);
            StringAssert.Contains("livesCouterWidget/currentLivesText: 4", lost);
            StringAssert.Contains("livesCouterWidget/timerText: 00:03", lost);
            CollectionAssert.Contains(log, "[Notifications] schedule 'FullRefill' in 00:00:03: TID_lives_fill");
            StringAssert.Contains("livesCouterWidget/currentLivesText: 5", back);
            StringAssert.Contains("livesCouterWidget/timerText: TID_full", back);
        }
    }
}
