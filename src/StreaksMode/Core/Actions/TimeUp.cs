/*
 * Records a time-up in the stored game for its current question. Unlike Guess, Game.TimeUp does
 * not move to the next question or change the streak. It only adds a history entry with answer
 * index -1 and pops the power-ups in use.
 */
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.StreaksMode.Core.Domain;

namespace Garvotor.Fenix.StreaksMode.Core.Actions
{
    public class TimeUp
    {
        private readonly GameRepository gameRepository;
        private readonly PowerUpsUsed powerUpsUsed;

        protected TimeUp()
        {
            
        }
        
        public TimeUp(GameRepository gameRepository, PowerUpsUsed powerUpsUsed)
        {
            this.gameRepository = gameRepository;
            this.powerUpsUsed = powerUpsUsed;
        }

        public virtual void Execute()
        {
            var game = gameRepository.Get();
            game.TimeUp(powerUpsUsed);
        }
    }
}
