/*
 * Factory for the exception raised when a player has made no guess in a game.
 */
using System;

namespace Garvotor.Fenix.ClassicMode.Core.Actions.Errors
{
    public class Error
    {
        public static Exception PlayerNeverGuessed()
        {
            return new Exception("Player never did a guess on this game");
        }
    }
}
