/*
 * Holds questions in one in-memory list. The language arguments are part of the QuestionRepository
 * contract but are not used, so all languages share one pool. Put appends, Pop takes out the
 * earliest stored question of a category, FindQuantityFor counts the questions of a category, and
 * Clear drops everything.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.BattleMode.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.BattleMode.Infraestructure
{
    public class InMemoryQuestionsRepository : QuestionRepository
    {
        private List<Question> questions = new List<Question>();

        public void Put(List<Question> questions, string language)
        {
            this.questions.AddRange(questions);
        }

        public Maybe<Question> Pop(Category category, string language)
        {
            // FindIndex returns the first match in insertion order, so within one category
            // questions come out first-in, first-out.
            var questionIndex = questions.FindIndex(q => q.Category.Equals(category));
            if (questionIndex == -1)
            {
                return Maybe<Question>.Nothing;
            }

            var question = questions[questionIndex].ToMaybe();
            questions.RemoveAt(questionIndex);
            return question;
        }

        public int FindQuantityFor(Category category, string language)
        {
            return questions.Count(question => question.Category == category);
        }

        public void Clear(string language)
        {
            // Replaces the whole list no matter which language is passed.
            questions = new List<Question>();
        }
    }
}
