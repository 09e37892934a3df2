/*
 * Checks the friends gateway with two accounts. Playing a classic game against another player
 * makes that opponent a friend, and a user search by name prefix returns other users but not the
 * one searching.
 */
using System.Linq;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Test.Contract.ClassicMode.Infrastructure;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Gateways
{
    public class FriendsGatewayTests
    {
        [Test]
        public void AnOpponentAtRoundTwoBecomesAFavourite()
        {
            var friend = Client.SignUp();
            var friendId = Client.UserId;
            var me = Client.SignUp();
            var mother = new RequestMother(InfrastructureFactory.ClassicModeGateway());
            var id = Client.Wait(mother.GameAgainstOpponent(opponentId: friendId)).GetState().Id;
            // Each player resumes the game and guesses wrong in turn, so both have played before
            // AutoAddFriendsOnPlay reads the state.
            Client.Wait(mother.GuessWrong(Client.Wait(Client.Actions.ResumeGame().Execute(id))));
            Client.LogIn(friend);
            Client.Wait(mother.GuessWrong(Client.Wait(Client.Actions.ResumeGame().Execute(id))));
            Client.LogIn(me);
            var state = Client.Wait(Client.Actions.GetGameState().Execute(id));

            Client.Wait(Client.Actions.AutoAddFriendsOnPlay().Execute(state));

            var friends = Client.Wait(Client.Actions.GetFriends().Execute());
            // The friend list must hold exactly the opponent and nothing else.
            Assert.AreEqual(new[] {friendId}, friends.Select(f => f.Id));
        }

        [Test]
        public void SearchFindsUsersByNameButNotMyself()
        {
            Client.SignUp();
            var name = InfrastructureFactory.PlayerDetails().GetProfile().Value.CleanUsername;
            // Drops the last two characters, so a 10-character name gives an 8-character prefix
            // and the search must match by prefix.
            var prefix = name.Substring(0, name.Length - 2);
            // The search runs as this second account, which must be left out of the results.
            Client.SignUp();

            var found = Client.Wait(Client.Actions.SearchUsers().Execute(prefix));

            Assert.AreEqual(new[] {name}, found.Select(f => f.CleanUsername));
        }
    }
}
