/*
 * Thrown by GameResponse.GetGameInMyTurn when the game has no spin for the player to play.
 */
using System;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Response
{
    public class NotInMyTurnException : Exception
    {
        public NotInMyTurnException()
        {
        }
    }
}
