/*
 * Reads one game summary by id from the in-memory GameSummariesRepository without calling the
 * gateway, so it reflects only the list last saved there.
 */
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class RetrieveGameSummary
    {
        private readonly GameSummariesRepository gameSummariesRepository;

        /// <summary>
        /// This public constructor leaves the repository null.
        /// </summary>
        public RetrieveGameSummary()
        {
        }

        public RetrieveGameSummary(GameSummariesRepository gameSummariesRepository)
        {
            this.gameSummariesRepository = gameSummariesRepository;
        }

        public virtual Maybe<GameSummary> Execute(long gameId)
        {
            return gameSummariesRepository.Find(gameId);
        }
    }
}
