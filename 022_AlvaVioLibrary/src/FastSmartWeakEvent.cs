using System;
using System.Collections.Generic;
using System.Reflection;

namespace AlvaVio.Library
{
    /// <summary>
    /// Event whose subscribers are held weakly: a handler of an object that is no longer
    /// referenced elsewhere is dropped instead of keeping the object alive (static handlers are
    /// kept). T is the event's delegate type.
    /// </summary>
    public class FastSmartWeakEvent<T> where T : class
    {
        private class Entry
        {
            public WeakReference Target;
            public MethodInfo Method;
            public Delegate StaticHandler;
        }

        private readonly List<Entry> _entries = new List<Entry>();

        public FastSmartWeakEvent()
        {
            if (!typeof(Delegate).IsAssignableFrom(typeof(T)))
                throw new ArgumentException(typeof(T) + " is not a delegate type");
        }

        public void Add(T handler)
        {
            if (handler == null)
                return;
            lock (_entries)
            {
                foreach (var d in ((Delegate) (object) handler).GetInvocationList())
                    _entries.Add(d.Target == null
                        ? new Entry { StaticHandler = d, Method = d.Method }
                        : new Entry { Target = new WeakReference(d.Target), Method = d.Method });
            }
        }

        public void Remove(T handler)
        {
            if (handler == null)
                return;
            lock (_entries)
            {
                foreach (var d in ((Delegate) (object) handler).GetInvocationList())
                {
                    var index = _entries.FindLastIndex(e => e.Method == d.Method
                        && (d.Target == null ? e.StaticHandler != null : e.Target != null && ReferenceEquals(e.Target.Target, d.Target)));
                    if (index >= 0)
                        _entries.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Calls the live handlers in the order they were added (dropping collected ones).
        /// </summary>
        public void Raise(params object[] args)
        {
            var calls = new List<KeyValuePair<object, Entry>>();
            lock (_entries)
            {
                _entries.RemoveAll(e => e.StaticHandler == null && !e.Target.IsAlive);
                foreach (var entry in _entries)
                    calls.Add(new KeyValuePair<object, Entry>(entry.StaticHandler == null ? entry.Target.Target : null, entry));
            }
            foreach (var call in calls)
            {
                try
                {
                    if (call.Value.StaticHandler != null)
                        call.Value.StaticHandler.DynamicInvoke(args);
                    else if (call.Key != null)
                        call.Value.Method.Invoke(call.Key, args);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException ?? e;
                }
            }
        }
    }
}
