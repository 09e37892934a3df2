/*
 * Tests the games screen's grouping of classic games. The test seeds the Store with games before
 * the player signs in, presents the screen, and counts the game items in each collapsable layout.
 * AddGame always puts the player in slot 1 and the opponent in slot 2. The turn value then decides
 * whose turn the game is, and the ended flag marks the game finished with the player as winner. A
 * hidden layout counts as empty. With no games at all, the screen is expected to hide every list
 * and show "willy" and the create-game layout instead.
 */
using Garvotor.Fenix.GamesScreen.Presentation;
using Garvotor.Fenix.GamesScreen.UnityDelivery;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Views;
using Garvotor.Fenix.Shared.UnityDelivery.CollapsableLayout;
using GameServer;
using NUnit.Framework;
using UnityEngine;
using ServerGame = GameServer.Game;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// The games screen (the dock's games tab) listing the player's classic games.
    /// </summary>
    public class GamesScreenTests
    {
        private Game game;

        [TearDown]
        public void EndGame() => game.End();

        /// <summary>
        /// Since the player is number 1, a turn of 1 is the player's turn and 2 the opponent's.
        /// </summary>
        private static void AddGame(User me, User opponent, int turn, bool ended = false)
        {
            var played = new ServerGame {Id = Store.NextId(), Language = "en", Turn = turn};
            played.Players[1] = me.Id;
            played.Players[2] = opponent.Id;
            // An ended game gets a status, end time, reason and winner so the screen can list it
            // as finished.
            if (ended)
            {
                played.Status = "ENDED";
                played.Ended = Store.Now;
                played.EndedReason = "NORMAL";
                played.Winner = me.Id;
            }
            Store.Games[played.Id] = played;
        }

        private int Items(UnityGamesView view, string layout)
        {
            var list = Game.Find<UnityCollapsableLayoutView>(view, layout);
            // A hidden layout counts 0 whatever it holds. Children that are themselves inactive
            // are not counted, since includeInactive is not passed.
            return list.gameObject.activeSelf ? list.GetComponentsInChildren<GameItemView>().Length : 0;
        }

        [Test]
        public void GamesAreGroupedIntoMyTurnTheirTurnAndFinished()
        {
            game = Game.StartWithReturningPlayer(me =>
            {
                var opponent = new User {Id = Store.NextId(), Email = Game.NewEmail(), Username = "opponent" + Store.NextId()};
                Store.Users[opponent.Id] = opponent;
                // Two games in the player's turn, one in the opponent's and one ended, expected as
                // 2, 1 and 1 below.
                AddGame(me, opponent, 1);
                AddGame(me, opponent, 1);
                AddGame(me, opponent, 2);
                AddGame(me, opponent, 1, true);
            });

            game.Presenter<GamesPresenter>().Present(false);
            Game.Wait(1);
            var view = game.View<UnityGamesView>();

            Assert.That(Items(view, "myTurnLayout"), Is.EqualTo(2));
            Assert.That(Items(view, "theirTurnLayout"), Is.EqualTo(1));
            Assert.That(Items(view, "finishedLayout"), Is.EqualTo(1));
            // No seeded game awaits approval, so this layout must be empty or hidden.
            Assert.That(Items(view, "pendingApprovalLayout"), Is.EqualTo(0));
            Assert.IsFalse(Game.Find<Transform>(view, "willy").gameObject.activeSelf);
            Assert.IsFalse(Game.Find<Transform>(view, "createGameLayout").gameObject.activeSelf);
        }

        [Test]
        public void WithNoGamesTheScreenOffersToCreateOne()
        {
            game = Game.StartWithReturningPlayer();

            game.Presenter<GamesPresenter>().Present(false);
            Game.Wait(1);
            var view = game.View<UnityGamesView>();

            Assert.That(Items(view, "myTurnLayout") + Items(view, "theirTurnLayout") + Items(view, "finishedLayout"), Is.EqualTo(0));
            Assert.IsTrue(Game.Find<Transform>(view, "willy").gameObject.activeSelf);
            Assert.IsTrue(Game.Find<Transform>(view, "createGameLayout").gameObject.activeSelf);
        }
    }
}
