/*
 * Snapshot of a game as the player sees it: id, opponent, the characters collected by each side,
 * charges and round. The readonly fields keep the references they are given, so the collections
 * themselves can still be changed by whoever holds them.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.ClassicMode.Core.Actions.Messages
{
    public class GameState
    {
        public readonly long Id;
        public readonly OpponentDetails OpponentDetails;
        public readonly ICollection<Category> MyCharacters;
        public readonly ICollection<Category> OpponentCharacters;
        public readonly int MyCharges;
        public readonly int Round;

        public GameState(long id, OpponentDetails opponentDetails, 
            ICollection<Category> myCharacters, ICollection<Category> opponentCharacters,
            int myCharges, int round)
        {
            this.Id = id;
            this.OpponentDetails = opponentDetails;
            this.MyCharacters = myCharacters;
            this.OpponentCharacters = opponentCharacters;
            this.MyCharges = myCharges;
            this.Round = round;
        }
    }
}
