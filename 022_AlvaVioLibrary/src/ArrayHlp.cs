using System;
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

        /// <summary>
        /// Copies the collection into a new array of the given element type.
        /// </summary>
        public static Array MakeArray(ICollection collection, Type elementType)
        {
            Array result = Array.CreateInstance(elementType, collection.Count);
            collection.CopyTo(result, 0);
            return result;
        }
    }
}
