/*
 * A question cache keyed by language. Put adds a list, Pop returns a Maybe holding one question
 * for a category, FindQuantityFor counts the stored questions, and Clear empties one language.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.BattleMode.Core
{
    public interface QuestionRepository
    {
        void Put(List<Question> questions, string language);
        Maybe<Question> Pop(Category category, string language);
        int FindQuantityFor(Category category, string language);
        void Clear(string language);
    }
}
