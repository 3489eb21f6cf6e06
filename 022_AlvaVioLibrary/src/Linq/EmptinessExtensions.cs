using System.Collections.Generic;
using System.Linq;

namespace AlvaVio.Library.Linq
{
    public static class EmptinessExtensions
    {
        /// <summary>
        /// Пустая последовательность или строка (null считается пустой).
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }
    }
}
