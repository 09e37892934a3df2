/*
 * Caches the latest list of game summaries in memory, keyed by game id, together with the time of
 * the last save. Save replaces the whole map, and IsUpdated tells whether that save is at most 30
 * seconds old.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Collections;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Functional.Maybe;

namespace Garvotor.Fenix.ClassicMode.Core.Domain
{
    public class GameSummariesRepository
    {
        private const int TTL = 30;

        private Map<long, GameSummary> summaries = Map.Empty<long, GameSummary>();
        /// <summary>
        /// Starts at construction time, so a new, empty repository also counts as updated for its
        /// first 30 seconds.
        /// </summary>
        private DateTime lastUpdateTime = DateTime.UtcNow;

        public virtual Maybe<GameSummary> Find(long gameId)
        {
            return summaries.Get(gameId);
        }

        public virtual HashSet<long> GetInMyTurn()
        {
            return new HashSet<long>(summaries.Keys.Where(gameId => summaries[gameId].IsInMyTurn()));
        }

        public virtual List<GameSummary> GetAll()
        {
            return summaries.Values();
        }

        public virtual void Save(List<GameSummary> games)
        {
            lastUpdateTime = DateTime.UtcNow;
            // ToDictionary throws if two summaries share an Id, and the map is then not replaced.
            summaries = games.ToDictionary(game => game.Id).ToMap();
        }

        public virtual bool IsUpdated()
        {
            var timeElapsedSinceLastUpdate = (DateTime.UtcNow - lastUpdateTime).TotalSeconds;
            return timeElapsedSinceLastUpdate <= TTL;
        }
    }
}
