/*
 * Tests the battle screens by seeding the test server's Store with a duel before the player signs
 * in, then opening it from the home screen's battle button. OpenBattle does the seeding inside the
 * account callback, which Game runs under the Store's lock. It gives the player and a rival a
 * chance count and a HISTORY score, and sets the battle to end a chosen number of seconds from the
 * Store's clock. One test reads the end-of-battle modal for a finished battle. The other taps a
 * category when no play is possible and reads the flying message.
 */
using System.Collections.Generic;
using Garvotor.Fenix.BattleMode.UnityDelivery;
using Garvotor.Fenix.BattleMode.UnityDelivery.EndOfBattle;
using GameServer;
using NUnit.Framework;
using TMPro;
using UnityEngine;
using ServerBattle = GameServer.Battle;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// A duel battle the player is in, opened from the home screen's battle button as a player
    /// resumes it.
    /// </summary>
    public class BattleTests
    {
        /// <summary>
        /// Set by OpenBattle in each test and ended in TearDown.
        /// </summary>
        private Game game;

        [TearDown]
        public void EndGame() => game.End();

        /// <summary>The player and an opponent in a battle; each has answered right in History as many times as given.</summary>
        private void OpenBattle(int myChances, int myScore, int theirChances, int theirScore, int secondsLeft = 300)
        {
            game = Game.StartWithReturningPlayer(me =>
            {
                var opponent = new User {Id = Store.NextId(), Email = Game.NewEmail(), Username = "rival" + Store.NextId()};
                Store.Users[opponent.Id] = opponent;
                // Ends is counted from the Store's clock, so a secondsLeft of 5 leaves the battle
                // only a few seconds to run.
                var battle = new ServerBattle {Id = Store.NextId(), Mode = "DUEL", Language = "en", Ends = Store.Now.AddSeconds(secondsLeft)};
                battle.Teams[0].Add(new BattlePlayer {User = me, Chances = myChances, Scores = new Dictionary<string, int> {["HISTORY"] = myScore}});
                battle.Teams[1].Add(new BattlePlayer {User = opponent, Chances = theirChances, Scores = new Dictionary<string, int> {["HISTORY"] = theirScore}});
                Store.Battles.Add(battle);
                // Both users point at the same battle, so the player's session finds it from
                // either side.
                me.Battle = opponent.Battle = battle;
            });
            Game.Tap(game.View<UnityBattleButtonWidget>(), "BattleButton");
            // Five seconds of game time let the battle screen load after the tap.
            Game.Wait(5);
        }

        /// <summary>
        /// 3 against 1 is a win, 1 against 3 a loss, and 2 against 2 a tie, which is the only case
        /// expecting the tie container.
        /// </summary>
        [TestCase(3, 1, "TID_BINGO_YOU_WON", false)]
        [TestCase(1, 3, "TID_YOU_LOST", false)]
        [TestCase(2, 2, "TID_RUSH_GAME_TIE", true)]
        public void AFinishedBattleEndsWithItsResult(int myScore, int theirScore, string title, bool tie)
        {
            // Neither side has chances left, so the screen goes straight to the end modal.
            OpenBattle(0, myScore, 0, theirScore);

            var end = game.View<UnityEndOfBattleModal>();
            FrameLoop.RunUntil(() => end.gameObject.activeInHierarchy, 3000);
            Assert.That(Game.Find<TMP_Text>(end, "title").text, Is.EqualTo(title));
            Assert.That(Game.Find<Transform>(end, "tieContainer").gameObject.activeSelf, Is.EqualTo(tie));
            // Rewards are expected only when myScore exceeds theirScore, so the tie case expects
            // them hidden too.
            Assert.That(Game.Find<Transform>(end, "rewards").gameObject.activeSelf, Is.EqualTo(myScore > theirScore), "crowns are shown for a win only");
        }

        /// <summary>
        /// Zero chances with 300 seconds expects the no-tries message. Five chances with 5 seconds
        /// expects the lost-title message.
        /// </summary>
        [TestCase(0, 300, "TID_no_more_tries")]
        [TestCase(5, 5, "TID_stack_lost_title")]
        public void ACategoryCannotBePlayedWithoutChancesOrTimeLeft(int myChances, int secondsLeft, string message)
        {
            OpenBattle(myChances, 0, 5, 0, secondsLeft);

            var view = game.View<UnityBattleModeView>();
            Assert.IsTrue(view.gameObject.activeInHierarchy);
            Assert.IsFalse(game.View<UnityEndOfBattleModal>().gameObject.activeInHierarchy);
            Game.Tap(Game.Find<BattleCategoryButton>(view, "categoryButtons0"), "button");
            Game.Wait(0.1f);

            // Every text of the flying message is joined with "|", so the expected key may appear
            // in any one of them.
            StringAssert.Contains(message, string.Join("|", Game.Texts(Game.Find<FlyingMessage>(view, "flyingMessage"))));
        }
    }
}
