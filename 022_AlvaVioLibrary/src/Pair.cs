using System;

namespace AlvaVio.Library
{
    /// <summary>
    /// Пара значений; равенство и хеш - по обоим значениям.
    /// </summary>
    [Serializable]
    public class Pair<T1, T2>
    {
        public Pair()
        {
        }

        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; set; }

        public T2 Second { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as Pair<T1, T2>;
            return other != null && Equals(First, other.First) && Equals(Second, other.Second);
        }

        public override int GetHashCode()
        {
            return (First == null ? 0 : First.GetHashCode()) * 397 ^ (Second == null ? 0 : Second.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", First, Second);
        }
    }

    /// <summary>
    /// Пара объектов.
    /// </summary>
    [Serializable]
    public class Pair : Pair<object, object>
    {
        public Pair()
        {
        }

        public Pair(object first, object second)
            : base(first, second)
        {
        }
    }
}
