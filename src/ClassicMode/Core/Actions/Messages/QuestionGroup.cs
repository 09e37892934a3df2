/*
 * Bundles the questions prepared for one turn (a default question, a power-up question and a
 * second-chance question that may be absent) into one immutable value.
 */
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;
using Question = Garvotor.Fenix.Shared.Core.Domain.Question;

namespace Garvotor.Fenix.ClassicMode.Core.Actions.Messages
{
    public struct QuestionGroup
    {
        public readonly Question DefaultQuestion;
        public readonly Question PowerUpQuestion;
        /// <summary>
        /// Wrapped in Maybe so a group can exist with no second-chance question.
        /// </summary>
        public readonly Maybe<Question> SecondChanceQuestion;

        public QuestionGroup(Question defaultQuestion, Question powerUpQuestion, Maybe<Question> secondChanceQuestion)
        {
            DefaultQuestion = defaultQuestion;
            PowerUpQuestion = powerUpQuestion;
            SecondChanceQuestion = secondChanceQuestion;
        }
    }
}
