using System;

namespace SoltaRio.Bus
{
    /// <summary>
    /// Singleton abstract implementation
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class SingletonBase<T, TAbstraction>
        where T : class, TAbstraction
        where TAbstraction : class
    {
        /// <summary>
        /// Lazy with its default mode creates the instance once, in a thread-safe way, on first
        /// access to Instance.
        /// </summary>
        private static readonly Lazy<TAbstraction> sInstance = new Lazy<TAbstraction>(() => CreateInstanceOfT());

        /// <summary>
        /// Creates the underlying singleton instance
        /// </summary>
        /// <returns></returns>
        private static TAbstraction CreateInstanceOfT()
        {
            // Passing true allows a private parameterless constructor; "as" yields null if T is
            // not an instance of TAbstraction.
            return Activator.CreateInstance(typeof(T), true) as TAbstraction; // using true means non-public constructor
        }

        /// <summary>
        /// Provides access for client usage
        /// </summary>
        public static TAbstraction Instance { get { return sInstance.Value; } }
    }
}
