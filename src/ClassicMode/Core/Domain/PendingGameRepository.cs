/*
 * Local record of one in-progress game: Start it with a game id, add player guesses, then find or
 * clear it.
 */
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Functional.Maybe;

namespace Garvotor.Fenix.ClassicMode.Core.Domain
{
    public interface PendingGameRepository
    {
        Maybe<PendingGame> Find();

        void Clear();

        void Start(long gameId);
        
        void AddPlayerGuess(PlayerGuess guess);
    }
}
