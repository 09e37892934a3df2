/*
 * Exercises the classic-mode gateway through the shared Client and a RequestMother that creates
 * games and plays wrong guesses. Games are read back, listed on the dashboard, resigned and
 * rejected by an invited friend, and the winner of a resigned game spins the free roulette.
 * Several tests switch between two accounts with SignUp and LogIn, so every call acts as whichever
 * account signed in last.
 */
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.RewardRoulette.Core.Domain;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Test.Contract.ClassicMode.Infrastructure;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Gateways
{
    public class ClassicGatewayTests
    {
        /// <summary>
        /// A new RequestMother on each call, bound to the classic gateway of the shared factory.
        /// </summary>
        private static RequestMother Mother() => new RequestMother(InfrastructureFactory.ClassicModeGateway());

        /// <summary>
        /// Reads every game of the signed-in player and picks the one with this id; Single throws
        /// if that game is absent or listed twice.
        /// </summary>
        private static GameSummary Summary(long gameId) =>
            Client.Wait(Client.Actions.RetrieveGames().Execute()).Single(game => game.Id == gameId);

        [Test]
        public void AGameCreatedAndAnsweredIsReadBack()
        {
            Client.SignUp();
            var game = Client.Wait(Mother().Game());
            var id = game.GetState().Id;

            var advanced = Client.Wait(Mother().GuessWrong(game));

            var guessedWrong = false;
            // The callback runs only when the current player's guess failed, so the flag shows
            // that the wrong guess was recorded.
            advanced.IfMyselfGuessedUnsuccessfully(() => guessedWrong = true);
            Assert.IsTrue(guessedWrong);
            var state = Client.Wait(Client.Actions.GetGameState().Execute(id));
            Assert.AreEqual(id, state.Id);
            // After the one wrong guess, the re-read state must show MyCharges at 0.
            Assert.AreEqual(0, state.MyCharges);
        }

        [Test]
        public void TheDashboardListsTheGamesInMyTurn()
        {
            Client.SignUp();
            var id = Client.Wait(Client.Actions.CreateGame().Execute()).GetState().Id;

            var summary = Summary(id);

            Assert.IsTrue(summary.IsInMyTurn());
            Assert.IsFalse(summary.IsFinished());
        }

        [Test]
        public void AResignedGameIsLost()
        {
            Client.SignUp();
            var id = Client.Wait(Mother().Game()).GetState().Id;

            Client.Wait(Client.Actions.ResignGame().Execute(id));

            var summary = Summary(id);
            Assert.AreEqual(EndReason.RESIGNED, summary.Outcome.EndReason.Value);
            Assert.IsFalse(summary.Outcome.Win);
        }

        [Test]
        public void AFriendRejectsTheInvitation()
        {
            var friend = Client.SignUp();
            var friendId = Client.UserId;
            // This second sign-up becomes the current player, who invites the friend by id.
            Client.SignUp();
            var game = Client.Wait(Mother().GameAgainstOpponent(opponentId: friendId));
            var id = game.GetState().Id;
            Client.Wait(Mother().GuessWrong(game));
            Client.LogIn(friend);
            Assert.IsTrue(Summary(id).IsPendingMyApproval);

            Client.Wait(Client.Actions.RejectGameInvitation().Execute(id));

            Assert.AreEqual(EndReason.REJECTED, Summary(id).Outcome.EndReason.Value);
        }

        [Test]
        public void TheWinnerSpinsTheRouletteForGold()
        {
            var winner = Client.SignUp();
            var winnerId = Client.UserId;
            Client.SignUp();
            // The second account creates a game against the first and resigns it at once, so the
            // first account wins without playing.
            var id = Client.Wait(Client.Actions.CreateGameAgainstOpponent().Execute(winnerId, default)).GetState().Id;
            Client.Wait(Client.Actions.ResignGame().Execute(id));
            Client.LogIn(winner);
            Client.Wait(Client.Actions.SynchronizeInventory().Execute());
            // Local gold right after synchronizing; this is the base for the reward check.
            var gold = Client.Actions.GetCurrency().Execute(Inventory.Core.Domain.Currency.Gold);

            var roulette = Client.Wait(Client.Actions.GetRoulette().Execute(id));
            var reward = Client.Wait(Client.Actions.SpinRoulette().Execute(id, 1, false));

            Assert.AreEqual(RouletteType.FREE, roulette.Type);
            Assert.IsNotEmpty(roulette.Rewards);
            // Only a gold reward changes gold: a gold reward of 50 expects gold + 50, and any
            // other type expects gold unchanged.
            var won = reward.Type == RewardType.Gold ? reward.Quantity : 0;
            Assert.AreEqual(gold + won, Client.Actions.GetCurrency().Execute(Inventory.Core.Domain.Currency.Gold));
            // Synchronizing again shows that the server holds the same balance the spin left
            // locally.
            Client.Wait(Client.Actions.SynchronizeInventory().Execute());
            Assert.AreEqual(gold + won, Client.Actions.GetCurrency().Execute(Inventory.Core.Domain.Currency.Gold));
        }
    }
}
