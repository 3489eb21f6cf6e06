using System;
using System.Collections.Generic;

namespace AlvaVio.Library.Linq
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Calls action for every item, in order.
        /// </summary>
        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }
    }
}
