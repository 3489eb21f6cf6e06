using System;
using System.Collections.Generic;

namespace AlvaVio.Library.Linq
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The items of all the groups, group after group.
        /// </summary>
        public static IEnumerable<T> Ungroup<T>(this IEnumerable<IEnumerable<T>> groups)
        {
            foreach (var group in groups)
                foreach (var item in group)
                    yield return item;
        }

        /// <summary>
        /// Calls action for every item, in order.
        /// </summary>
        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        /// <summary>
        /// Position of item in the sequence, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            var index = 0;
            var comparer = EqualityComparer<T>.Default;
            foreach (var current in items)
            {
                if (comparer.Equals(current, item))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// The sequence followed by one more item.
        /// </summary>
        public static IEnumerable<T> ConcatOne<T>(this IEnumerable<T> items, T item)
        {
            foreach (var current in items)
                yield return current;
            yield return item;
        }

        /// <summary>
        /// A copy of the list taken under its lock, to be enumerated while others change it.
        /// </summary>
        public static T[] LockToArray<T>(this List<T> items)
        {
            lock (items)
                return items.ToArray();
        }

        /// <summary>
        /// Each item with its position in the sequence.
        /// </summary>
        public static IEnumerable<IndexedItem<T>> WithIndex<T>(this IEnumerable<T> items)
        {
            int index = 0;
            foreach (var item in items)
                yield return new IndexedItem<T>(index++, item);
        }
    }

    /// <summary>
    /// An item and its position (WithIndex).
    /// </summary>
    public struct IndexedItem<T>
    {
        public IndexedItem(int index, T value)
            : this()
        {
            Index = index;
            Value = value;
        }

        public int Index { get; private set; }

        public T Value { get; private set; }
    }
}
