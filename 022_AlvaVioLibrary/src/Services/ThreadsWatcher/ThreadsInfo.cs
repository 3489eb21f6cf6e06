/*
 * Keeps a registry that maps threads to names, guarded by a lock on the dictionary itself. Each
 * new registration and each read of `ActiveThreads` first drops threads that are no longer alive.
 * `ActiveThreads` hands out a snapshot copy rather than the live dictionary.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace AlvaVio.Library.Services.ThreadsWatcher
{
    public class ThreadsInfo
    {
        public static bool UseDebugManager = true;

        /// <summary>
        /// Serves as both the registry and the lock target for every member here. Keys are threads
        /// and values are their names.
        /// </summary>
        public Dictionary<Thread, string> _threads = new Dictionary<Thread, string>();
        public void RegisterCurrentThread(string name)
        {
            lock (_threads)
            {
                Thread curThread = Thread.CurrentThread;
                // The first registration wins: a later call for the same thread with another name
                // is ignored.
                if (_threads.ContainsKey(curThread))
                {
                    return;
                }
                FilterThreads();
                _threads[curThread] = name;
            }
        }

        public void RegisterThread(string name, Thread thread)
        {
            lock (_threads)
            {
                if (_threads.ContainsKey(thread))
                {
                    return;
                }
                FilterThreads();
                _threads[thread] = name;
            }
        }

        /// <summary>
        /// Dead threads are collected first and removed afterwards, because removing entries while
        /// enumerating `Keys` throws `InvalidOperationException`. Callers hold the lock.
        /// </summary>
        private void FilterThreads()
        {
            List<Thread> deleteThreads = new List<Thread>();
            foreach (Thread thread in _threads.Keys)
            {
                if (!thread.IsAlive)
                {
                    deleteThreads.Add(thread);
                }
            }
            foreach (Thread deleteThread in deleteThreads)
            {
                _threads.Remove(deleteThread);
            }
        }

        [Browsable(false)]
        public Dictionary<Thread, string> ActiveThreads
        {
            get
            {
                lock (_threads)
                {
                    FilterThreads();
                    // Returns a copy, so callers can enumerate it without holding the lock while
                    // registrations continue.
                    Dictionary<Thread, string> res = new Dictionary<Thread, string>();
                    foreach (var pairs in _threads)
                    {
                        res.Add(pairs.Key, pairs.Value);
                    }
                    return res;
                }
            }
        }
    }
}
