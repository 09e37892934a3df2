using System.Collections.Generic;

namespace Garvotor.Fenix.Shared.Core.Domain
{
    /// <summary>
    /// A trivia question with its answers in display order and the ordinal of the correct one.
    /// </summary>
    public class Question
    {
        public readonly long Id;
        public readonly string Statement;
        public readonly List<string> Answers;
        public readonly AnswerOrdinal CorrectAnswer;
        public readonly Category Category;

        public Question(long id, string statement, List<string> answers, AnswerOrdinal correctAnswer, Category category)
        {
            Id = id;
            Statement = statement;
            Answers = answers;
            CorrectAnswer = correctAnswer;
            Category = category;
        }

        public bool IsCorrect(AnswerOrdinal answer)
        {
            return answer == CorrectAnswer;
        }
    }
}
