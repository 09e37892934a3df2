/*
 * Returns the stored game's current question. It is Nothing once the game's question list has been
 * used up, or when the list was empty from the start. A game must already have been put into the
 * repository.
 */
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.StreaksMode.Core.Actions
{
    public class GetCurrentQuestion
    {
        private readonly GameRepository gameRepository;

        protected GetCurrentQuestion()
        {
            
        }
        
        public GetCurrentQuestion(GameRepository gameRepository)
        {
            this.gameRepository = gameRepository;
        }

        public virtual Maybe<Question> Execute()
        {
            var game = gameRepository.Get();
            return game.CurrentQuestion();
        }
    }
}
