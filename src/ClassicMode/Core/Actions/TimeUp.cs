/*
 * Records a timed-out answer as a guess in the pending game, carrying the question's id and
 * category, the step type and the power-ups used. Pop both returns those power-ups and empties the
 * tracker, so the next step starts with none.
 */
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class TimeUp
    {
        private readonly PendingGameRepository pendingGameRepository;
        private readonly PowerUpsUsed powerUpsUsed;

        protected TimeUp()
        {
        }

        public TimeUp(PendingGameRepository pendingGameRepository, PowerUpsUsed powerUpsUsed)
        {
            this.pendingGameRepository = pendingGameRepository;
            this.powerUpsUsed = powerUpsUsed;
        }

        public virtual void Execute(long gameId, Garvotor.Fenix.Shared.Core.Domain.Question question, string stepType)
        {
            var powerUpsCollection = powerUpsUsed.Pop();
            pendingGameRepository.AddPlayerGuess(PlayerGuess.TimeUp(gameId, question.Id, question.Category,
                powerUpsCollection, stepType));
        }
    }
}
