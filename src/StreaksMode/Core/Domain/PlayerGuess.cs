/*
 * Records one answer in a streaks round: the question id, answer index, correctness, power-ups
 * used and whether another chance was bought. Instances come only from the TimeUp and Guess
 * factories. A time-up stores answer index -1 and is never correct. AnotherChanceUsed starts false
 * and can only be switched on.
 */
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;

namespace Garvotor.Fenix.StreaksMode.Core.Domain
{
    public class PlayerGuess
    {
	    protected PlayerGuess(){}
	    
        private const int TimeUpIndex = -1;
        
        public bool IsCorrect { get; private set; }
        public long QuestionId { get; private set; }
        public int AnswerIndex { get; private set; }
        public PowerUpsCollection PowerUps { get; private set; }
        public bool AnotherChanceUsed { get; private set; }

        private PlayerGuess(long questionId, int guess, bool isCorrect, PowerUpsCollection powerUps)
        {
            IsCorrect = isCorrect;
            QuestionId = questionId;
            AnswerIndex = guess;
            PowerUps = powerUps;
        }

        public static PlayerGuess TimeUp(long questionId, PowerUpsCollection powerUps)
        {
            return new PlayerGuess(questionId, TimeUpIndex, false, powerUps);
        }
        
        public static PlayerGuess Guess(long questionId, AnswerOrdinal guess, bool isCorrect, PowerUpsCollection powerUps)
        {
            return new PlayerGuess(questionId, guess.ToIndex(), isCorrect, powerUps);
        }

        public void UseAnotherChance()
        {
            AnotherChanceUsed = true;
        }
    }
}
