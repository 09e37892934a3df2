/*
 * Records one answer given in a game, including the step type and the power-ups in use, and turns
 * it into a persistible form through Serialize. TimeUp stores the answer index -1, which IsTimeUp
 * checks for.
 */
using System;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Core.Infrastructure;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.ClassicMode.Core.Actions.Messages{

    public class PlayerGuess
    {
        private const int TimeUpIndex = -1;
        
        private PlayerGuess(long gameId, long questionId, Category category, 
            int answerIndex, PowerUpsCollection powerUps, string stepType)
        {
            GameId = gameId;
            StepType = stepType;
            QuestionId = questionId;
            Category = category;
            AnswerIndex = answerIndex;
            PowerUps = powerUps;
        }

        public long GameId { get; private set; }
        public long QuestionId { get; private set; }
        public Category Category { get; private set; }
        public int AnswerIndex { get; private set; }
        public string StepType { get; private set; }
        public PowerUpsCollection PowerUps { get; private set; }

        public static PlayerGuess Guess(long gameId, long questionId, Category category, int answerIndex, PowerUpsCollection powerUps, string stepType)
        {
            return new PlayerGuess(gameId, questionId, category, answerIndex, powerUps, stepType);
        }

        public static PlayerGuess TimeUp(long gameId, long questionId, Category category, PowerUpsCollection powerUps, string stepType)
        {
            return new PlayerGuess(gameId, questionId, category, TimeUpIndex, powerUps, stepType);
        }

        public bool IsTimeUp()
        {
            return AnswerIndex == TimeUpIndex;
        }
        /// <summary>
        /// GameId is not compared. The same answer to the same question, with an equal step type
        /// and the same power-ups in the same order, counts as equal across games.
        /// </summary>
        protected bool Equals(PlayerGuess other)
        {
            return QuestionId == other.QuestionId && Category == other.Category &&
                   AnswerIndex == other.AnswerIndex && string.Equals(StepType, other.StepType) &&
                   PowerUps.GetPowerUps().SequenceEqual(other.PowerUps.GetPowerUps());
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so an instance of a subclass never equals a
            // base instance.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((PlayerGuess) obj);
        }

        public override int GetHashCode()
        {
            // Combines the fields with the multiplier 397, and unchecked lets the products wrap on
            // overflow instead of throwing. GameId is left out here, as in Equals.
            unchecked
            {
                var hashCode = QuestionId.GetHashCode();
                hashCode = (hashCode*397) ^ (int) Category;
                hashCode = (hashCode*397) ^ AnswerIndex;
                hashCode = (hashCode*397) ^ (StepType != null ? StepType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (PowerUps != null ? PowerUps.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// Converts the stored index back to an ordinal and compares it with the correct answer.
        /// </summary>
        public bool IsCorrect(AnswerOrdinal correctAnswer)
        {
            return AnswerIndex.ToAnswerOrdinal() == correctAnswer;
        }

        public PlayerGuessPersistible Serialize()
        {
            return new PlayerGuessPersistible(this);
        }
    }
}
