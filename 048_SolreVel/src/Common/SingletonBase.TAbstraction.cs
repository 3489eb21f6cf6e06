/*
 * Lazily creates one instance of T per closed generic type and exposes it as TAbstraction;
 * reflection lets T keep a non-public parameterless constructor.
 */
namespace SolreVel.Common
{
    using System;

    /// <summary>
    ///  Базовый класс синглтона с контррактом TAbstraction
    /// </summary>
    public abstract class SingletonBase<T, TAbstraction>
        where T : class, TAbstraction
        where TAbstraction : class
    {
        private static readonly Lazy<TAbstraction> sInstance = new Lazy<TAbstraction>(() => CreateInstanceOfT());

        private static TAbstraction CreateInstanceOfT()
        {
            // The constraint T : TAbstraction guarantees that this as-cast succeeds.
            return Activator.CreateInstance(typeof(T), true) as TAbstraction;
        }

        public static TAbstraction Instance
        {
            get { return sInstance.Value; }
        }

        protected SingletonBase()
        {
        }

    }
}
