/*
 * Submits an answer to the stored game and reduces the domain result to the correct answer and a
 * correctness flag. The game is changed in place, so it does not need to be put back into the
 * repository.
 */
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.StreaksMode.Core.Domain;

namespace Garvotor.Fenix.StreaksMode.Core.Actions
{
    public class Guess
    {
        private readonly GameRepository gameRepository;
        private readonly PowerUpsUsed powerUpsUsed;

        protected Guess()
        {
            
        }
        
        public Guess(GameRepository gameRepository, PowerUpsUsed powerUpsUsed)
        {
            this.gameRepository = gameRepository;
            this.powerUpsUsed = powerUpsUsed;
        }

        public virtual Result Execute(AnswerOrdinal guessOrdinal)
        {
            var game = gameRepository.Get();
            // Throws OperationNotAllowedWithoutQuestions when the game has no current question.
            // The power-ups in use are recorded with the guess and then popped.
            var guessResult = game.Guess(guessOrdinal, powerUpsUsed);

            return new Result(guessResult.CorrectAnswer, guessResult.IsCorrect);
        }

        public class Result
        {
            public Result(AnswerOrdinal correctAnswer, bool isCorrect)
            {
                IsCorrect = isCorrect;
                CorrectAnswer = correctAnswer;
            }

            public AnswerOrdinal CorrectAnswer { get; private set; }
            public bool IsCorrect { get; private set; }
        }
    }
}
