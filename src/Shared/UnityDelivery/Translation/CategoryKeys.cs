/*
 * Maps each of six trivia categories to its translation key, with a generic fallback key.
 */
using Garvotor.Collections;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.Shared.UnityDelivery.Translation
{
    public class CategoryKeys
    {
        private const string missingKey = "TID_category";

        private static readonly Map<Category, string> keysByCategory = Map.Of(
            Entry.Create(Category.Arts, "TID_trivia_cat_03"),
            Entry.Create(Category.Entertainment, "TID_trivia_cat_05"),
            Entry.Create(Category.Geography, "TID_trivia_cat_02"),
            Entry.Create(Category.Science, "TID_trivia_cat_06"),
            Entry.Create(Category.History, "TID_trivia_cat_01"),
            Entry.Create(Category.Sports, "TID_trivia_cat_04")
        );

        public static string GetKey(Category category)
        {
            // Any Category value without an entry gets "TID_category"; the map itself is built
            // once, in the static initializer.
            return keysByCategory.Get(category).OrElse(missingKey);
        }
    }
}
