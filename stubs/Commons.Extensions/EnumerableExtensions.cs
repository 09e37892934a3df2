// Stand-in for Commons.Extensions (collection helpers): only the members this game calls.
using System;
using System.Collections.Generic;

namespace Commons.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }
    }
}
