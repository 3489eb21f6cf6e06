using System;
using System.Collections.Generic;

namespace AlvaVio.Library.Extensions.Simple
{
    /// <summary>
    /// Small helpers over objects and arrays.
    /// </summary>
    public static class SimpleExtensions
    {
        public static bool IsNull<T>(this T obj) where T : class
        {
            return obj == null;
        }

        public static bool NotNull<T>(this T obj) where T : class
        {
            return obj != null;
        }

        /// <summary>
        /// length items of the array starting at index start.
        /// </summary>
        public static T[] SubArray<T>(this T[] array, int start, int length)
        {
            var result = new T[length];
            Array.Copy(array, start, result, 0, length);
            return result;
        }
    }

    public static class CollectionEx
    {
        /// <summary>
        /// A sequence of the given items (none gives an empty one).
        /// </summary>
        public static IEnumerable<T> Generate<T>(params T[] items)
        {
            return items;
        }
    }
}
