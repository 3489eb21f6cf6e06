/*
 * Creates objects by type. The generic CreateInstance caches, for each T, a delegate bound to
 * Activator.CreateInstance<T> in a synchronized Hashtable keyed by Type. The non-generic overload
 * calls Activator.CreateInstance directly, without any cache.
 */
using System;
using System.Collections;

namespace AlvaVio.Framework.Core.Services
{
    public static class ObjectFactory
    {
        private static readonly Type CoType = typeof(CreateObject);
        private static readonly Hashtable CreatorCache = Hashtable.Synchronized(new Hashtable());

        public delegate object CreateObject();

        /// <summary>
        /// Returns the cached creator for T, building it from Activator.CreateInstance&lt;T&gt; on
        /// the first request.
        /// </summary>
        private static CreateObject CreateObjectFactory<T>() where T : class
        {
            var t = typeof(T);
            // The check-then-store pair is not atomic: two threads missing together both store a
            // creator, and the later one simply replaces the earlier.
            var createObject = CreatorCache[t] as CreateObject;
            if (createObject == null)
            {
                createObject = Activator.CreateInstance<T>;
                CreatorCache[t] = createObject;
            }
            return createObject;
        }

        public static object CreateInstance(Type t)
        {
            return Activator.CreateInstance(t);
        }

        /// <summary>
        /// T needs a public parameterless constructor; otherwise Activator throws when the delegate
        /// runs.
        /// </summary>
        public static T CreateInstance<T>() where T : class
        {
            var createObj = CreateObjectFactory<T>();
            return (T)createObj();
        }

        private static CreateObject CreateObjectFactory(Type t)
        {
            return null;
        }
    }
}
