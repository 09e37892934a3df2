/*
 * Adds IsEmpty to any sequence; Any stops at the first element, so at most one is read.
 */
using System.Collections.Generic;
using System.Linq;

namespace Garvotor.Fenix.Shared.Core
{
    public static class IEnumerableExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> enumerable)
        {
            return !enumerable.Any();
        }
    }

}
