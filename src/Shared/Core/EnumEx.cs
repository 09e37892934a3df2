using System.Collections.Generic;
using System.Linq;

namespace Garvotor.Fenix.Shared.Core
{
    public static class EnumEx
    {
        /// <summary>
        /// Values in declaration order.
        /// </summary>
        public static IEnumerable<T> GetValues<T>() where T : struct, System.Enum
        {
            return System.Enum.GetValues(typeof(T)).Cast<T>();
        }

        public static int Count<T>() where T : struct, System.Enum
        {
            return System.Enum.GetValues(typeof(T)).Length;
        }

        /// <summary>
        /// Parses a member name ignoring case, so server values such as "HISTORY" map to
        /// Category.History. Throws for an unknown name.
        /// </summary>
        public static T ToEnum<T>(this string value) where T : struct, System.Enum
        {
            return System.Enum.Parse<T>(value, true);
        }
    }
}
