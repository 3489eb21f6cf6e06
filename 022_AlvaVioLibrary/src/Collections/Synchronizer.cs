using System;
using System.Collections;
using System.Collections.Generic;

namespace AlvaVio.Library.Collections
{
    /// <summary>
    /// Результат сопоставления двух наборов: только слева, только справа и пары совпавших.
    /// </summary>
    public class SynchroResults<T1, T2>
    {
        public readonly List<T1> Lefts = new List<T1>();
        public readonly List<T2> Rights = new List<T2>();
        public readonly List<Pair<T1, T2>> Boths = new List<Pair<T1, T2>>();
    }

    /// <summary>
    /// Результат SynchronizeFast для нетипизированных коллекций.
    /// </summary>
    public class SynchroResults
    {
        public readonly ArrayList Lefts = new ArrayList();
        public readonly ArrayList Rights = new ArrayList();
        public readonly List<Pair> PairBoths = new List<Pair>();
    }

    /// <summary>
    /// Сопоставляет элементы двух наборов (например, существующие объекты и их новые описания).
    /// </summary>
    public static class Synchronizer
    {
        /// <summary>
        /// Каждому левому элементу - первый еще не занятый правый, для которого match дает true.
        /// </summary>
        public static SynchroResults<T1, T2> Synchronize<T1, T2>(IEnumerable<T1> lefts, IEnumerable<T2> rights, Func<T1, T2, bool> match)
        {
            var result = new SynchroResults<T1, T2>();
            var free = new List<T2>(rights);
            foreach (var left in lefts)
            {
                var index = free.FindIndex(right => match(left, right));
                if (index < 0)
                {
                    result.Lefts.Add(left);
                    continue;
                }
                result.Boths.Add(new Pair<T1, T2>(left, free[index]));
                free.RemoveAt(index);
            }
            result.Rights.AddRange(free);
            return result;
        }

        /// <summary>
        /// Сопоставление упорядочиванием: левые сортируются leftComparer, правые - rightComparer,
        /// и оба списка проходятся вместе; leftToRightComparer сравнивает левый элемент с правым
        /// (0 - пара).
        /// </summary>
        public static SynchroResults SynchronizeFast(ICollection lefts, ICollection rights, IComparer leftComparer,
            IComparer rightComparer, IComparer leftToRightComparer)
        {
            var result = new SynchroResults();
            var left = new object[lefts == null ? 0 : lefts.Count];
            var right = new object[rights == null ? 0 : rights.Count];
            if (lefts != null)
                lefts.CopyTo(left, 0);
            if (rights != null)
                rights.CopyTo(right, 0);
            Array.Sort(left, leftComparer);
            Array.Sort(right, rightComparer);

            int i = 0, j = 0;
            while (i < left.Length && j < right.Length)
            {
                var compare = leftToRightComparer.Compare(left[i], right[j]);
                if (compare == 0)
                    result.PairBoths.Add(new Pair(left[i++], right[j++]));
                else if (compare < 0)
                    result.Lefts.Add(left[i++]);
                else
                    result.Rights.Add(right[j++]);
            }
            for (; i < left.Length; i++)
                result.Lefts.Add(left[i]);
            for (; j < right.Length; j++)
                result.Rights.Add(right[j]);
            return result;
        }
    }
}
