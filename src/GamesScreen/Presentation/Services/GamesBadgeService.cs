/*
 * Keeps the ids of games waiting on the player's turn, plus a "new games" flag for a badge.
 * OnBadgeUpdate fires after each update and after each mark-as-seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garvotor.Fenix.GamesScreen.Presentation.Services
{
    public class GamesBadgeService
    {
        private HashSet<long> gamesInMyTurn = new HashSet<long>();
        /// <summary>
        /// The empty delegate lets OnBadgeUpdate be invoked without a null check.
        /// </summary>
        public event Action OnBadgeUpdate = delegate { };
        private bool hasNewGames;

        public GamesBadgeService() {}
        
        public virtual void UpdateGamesInMyTurn(HashSet<long> newGamesInMyTurn)
        {
            // This runs before the set is replaced because it compares against the previous set.
            // The flag stays true until MarkGamesAsSeen. For example, old {1,2} and new {2,3} sets
            // it because 3 is new, while new {1} leaves it unchanged.
            hasNewGames = hasNewGames || HasAnyNewGames(newGamesInMyTurn);
            gamesInMyTurn = newGamesInMyTurn;
            OnBadgeUpdate();
        }

        public virtual int GetGamesInMyTurn()
        {
            return gamesInMyTurn.Count;
        }

        public virtual bool HasNewGames()
        {
            return hasNewGames;
        }

        public virtual void MarkGamesAsSeen()
        {
            hasNewGames = false;
            OnBadgeUpdate();
        }

        private bool HasAnyNewGames(HashSet<long> newGamesInMyTurn)
        {
            return newGamesInMyTurn.Any(gameId => !gamesInMyTurn.Contains(gameId));
        }
    }
}
