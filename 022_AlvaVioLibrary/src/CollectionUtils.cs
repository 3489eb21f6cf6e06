using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AlvaVio.Library
{
    public static class CollectionUtils
    {
        /// <summary>
        /// Строка из элементов через separator; maxCount больше 0 ограничивает число элементов
        /// (остальные заменяются на "...").
        /// </summary>
        public static string GetArrayString(this IEnumerable items, int maxCount = 0, string separator = ", ")
        {
            if (items == null)
                return "null";
            var sb = new StringBuilder();
            var count = 0;
            foreach (var item in items)
            {
                if (maxCount > 0 && count >= maxCount)
                {
                    sb.Append(separator).Append("...");
                    break;
                }
                if (count > 0)
                    sb.Append(separator);
                sb.Append(item == null ? "null" : item.ToString());
                count++;
            }
            return sb.ToString();
        }

        public static object GetFirstElem(this IEnumerable items)
        {
            if (items != null)
                foreach (var item in items)
                    return item;
            return null;
        }

        public static T GetFirstElem<T>(this IEnumerable<T> items)
        {
            if (items != null)
                foreach (var item in items)
                    return item;
            return default(T);
        }

        /// <summary>
        /// Элементы, отличные от null; null вместо коллекции дает пустую последовательность.
        /// </summary>
        public static IEnumerable<T> GetNonNull<T>(this IEnumerable<T> items)
        {
            if (items == null)
                return Enumerable.Empty<T>();
            return items.Where(item => item != null);
        }

        /// <summary>
        /// Поэлементное сравнение (Equals); два null равны.
        /// </summary>
        public static bool Compare(IEnumerable left, IEnumerable right)
        {
            if (ReferenceEquals(left, right))
                return true;
            if (left == null || right == null)
                return false;
            var l = left.GetEnumerator();
            var r = right.GetEnumerator();
            while (true)
            {
                var hasLeft = l.MoveNext();
                var hasRight = r.MoveNext();
                if (hasLeft != hasRight)
                    return false;
                if (!hasLeft)
                    return true;
                if (!Equals(l.Current, r.Current))
                    return false;
            }
        }

        /// <summary>
        /// Имя name + номер, начиная с startIndex, первое, для которого exists дает false.
        /// </summary>
        public static string GenerateUniqueName(string name, int startIndex, Func<string, bool> exists)
        {
            for (var index = startIndex; ; index++)
            {
                var result = name + index;
                if (!exists(result))
                    return result;
            }
        }

        /// <summary>
        /// Забирает из списка (под его блокировкой) не более maxCount первых элементов.
        /// </summary>
        public static List<T> GetListEntries<T>(List<T> list, int maxCount)
        {
            lock (list)
            {
                var count = Math.Min(maxCount, list.Count);
                var result = list.GetRange(0, count);
                list.RemoveRange(0, count);
                return result;
            }
        }
    }
}
