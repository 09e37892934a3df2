/*
 * Holds one quiz question and checks a chosen answer against its correct ordinal.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.Shared.Core.Domain{
    public class Question
    {
        public readonly long Id;
        public readonly string Statement;
        /// <summary>
        /// The list is stored as given, so later changes made by its owner show through; readonly
        /// only stops the field from being reassigned.
        /// </summary>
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

        /// <summary>
        /// Plain equality on the ordinal.
        /// </summary>
        public bool IsCorrect(AnswerOrdinal answer)
        {
            return answer == CorrectAnswer;
        }
    }
}
