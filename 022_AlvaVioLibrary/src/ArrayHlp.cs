using System.Collections;

namespace AlvaVio.Library
{
    public static class ArrayHlp
    {
        /// <summary>
        /// Arrays (or other structural values) are equal when they have the same elements in the
        /// same order; null equals only null.
        /// </summary>
        public static bool CompareByEachElement(IStructuralEquatable first, IStructuralEquatable second)
        {
            if (first == null || second == null)
                return first == null && second == null;
            return first.Equals(second, StructuralComparisons.StructuralEqualityComparer);
        }
    }
}
