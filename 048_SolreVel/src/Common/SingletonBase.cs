/*
 * Creates a single T on the first read of Instance and returns that same object afterwards; Lazy's
 * default mode runs the factory only once, even across threads.
 */
namespace SolreVel.Common
{
    using System;

    /// <summary>
    /// Базовый класс синглтона
    /// </summary>
    public abstract class SingletonBase<T> where T : class
    {
        private static readonly Lazy<T> sInstance = new Lazy<T>(() => CreateInstanceOfT());
        private static T CreateInstanceOfT()
        {
            // The true argument lets reflection call a non-public parameterless constructor.
            return Activator.CreateInstance(typeof(T), true) as T;
        }

        public static T Instance
        {
            get { return sInstance.Value; }
        }

        protected SingletonBase()
        {
        }

    }
}
