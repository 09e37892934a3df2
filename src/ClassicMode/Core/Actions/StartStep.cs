/*
 * Marks the start of a step for a game. The pending-game repository is told the game id, then the
 * collected power-ups are popped and discarded so none carry over into the new step's guess.
 */
using Garvotor.Fenix.ClassicMode.Core.Domain;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class StartStep
    {
        private readonly PendingGameRepository pendingGameRepository;
        private readonly PowerUpsUsed powerUpsUsed;

        protected StartStep()
        {
        }

        public StartStep(PendingGameRepository pendingGameRepository, PowerUpsUsed powerUpsUsed)
        {
            this.pendingGameRepository = pendingGameRepository;
            this.powerUpsUsed = powerUpsUsed;
        }

        public virtual void Execute(long gameId)
        {
            pendingGameRepository.Start(gameId);
            CleanUsedPowerUps();
        }

        private void CleanUsedPowerUps()
        {
            powerUpsUsed.Pop();
        }
    }
}
