/*
 * Combines a sequence of Maybe values into one Maybe holding every value, returning Nothing at the
 * first empty element.
 */
using Functional.Maybe;
using System.Collections.Generic;
using System.Linq;

namespace Garvotor.Fenix.Shared.Core
{
    public static class MaybeEx
    {
        public static Maybe<IEnumerable<T>> Sequence<T>(this IEnumerable<Maybe<T>> maybes)
        {
            List<T> result = new List<T>();
            foreach(var maybe in maybes)
            {
                if (!maybe.HasValue)
                    return Maybe<IEnumerable<T>>.Nothing;
                result.Add(maybe.Value);
            }
            // An empty input gives a Maybe holding an empty sequence, not Nothing.
            return result.AsEnumerable().ToMaybe();
        }
    }
}
