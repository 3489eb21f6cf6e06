/*
 * Keeps the cycles and background workers that run outside the runtime. Cycles are held in a
 * dictionary by ID and started as they are added, while background workers are only listed so they
 * can be counted and stopped. Every access to either collection locks that collection, and the
 * Cycles and BackgroundWorkers properties hand out array snapshots, so loops over them run without
 * holding a lock. StopAll asks everything to stop, waits up to WaitStopThreads for activity to end
 * and then terminates what is left; RemoveAll and Dispose go on to dispose and forget all cycles.
 */
using AlvaVio.Library;
using SelbeLia.Cycles;
using SelbeLia.RT;
using System;
using System.Collections.Generic;
using System.Threading;

namespace SelbeLia.Standalone
{
    public class StandaloneCycles
    {
        /// <summary>
        /// Upper bound on how long StopAll waits for cycles and workers to finish before
        /// terminating them; at one check every 50 ms that is at most 1200 checks.
        /// </summary>
        readonly TimeSpan WaitStopThreads = TimeSpan.FromMinutes(1);
        private Dictionary<string, RTCycle> _cycles = new Dictionary<string, RTCycle>();
        private CyclesStatistic _statistic = new CyclesStatistic();
        private List<BackgroundWorker> _backgroundWorkers = new List<BackgroundWorker>();

        public void AddCycle(RTCycle cycle, string id)
        {
            // The cycle is stamped with its ID before registration, so RemoveCycle(RTCycle) can
            // later find it by that ID.
            cycle.Id = id;
            cycle.WorkOnlyInRT = false;

            lock (_cycles)
            {
                // Adding under an ID already in use first stops and disposes the old cycle; the
                // lock is re-entrant, so the nested lock in RemoveCycle does not block.
                RemoveCycle(id);
                _cycles.Add(id, cycle);
                _statistic.AddStatistic(cycle.Statistic);
                // The cycle starts inside the lock, so no other thread can remove it between
                // registration and start.
                cycle.Start();
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when no cycle has this ID.
        /// </summary>
        public RTCycle GetCycle(string id)
        {
            lock (_cycles)
            {
                return _cycles[id];
            }
        }

        public bool RemoveCycle(RTCycle cycle)
        {
            return RemoveCycle(cycle.Id);
        }

        public bool RemoveCycle(string id)
        {
            lock (_cycles)
            {
                if (_cycles.TryGetValue(id, out RTCycle cycle))
                {
                    // The entry is removed before stopping, so the ID is free even if stopping or
                    // disposing throws; such exceptions are only traced.
                    _cycles.Remove(id);

                    try
                    {
                        cycle.StopAsynch();

                        cycle.Dispose();
                    }
                    catch (Exception e)
                    {
                        TimedTrace.WriteException(e);
                    }

                    // Returns true whenever the ID was found, even if stopping or disposing
                    // failed.
                    return true;
                }
            }

            return false;
        }

        public RTCycle AddNewCycle(TimeSpan period, TimeSpan pause, string description, string id)
        {
            var cycle = new RTCycle(period, pause, description);
            AddCycle(cycle, id);
            return cycle;
        }

        public RTCycle AddNewCycle(TimeSpan period, TimeSpan pause, string description, string id, IWorker worker)
        {
            var cycle = new RTCycle(period, pause, description);
            cycle.AddWorker(worker);
            AddCycle(cycle, id);
            return cycle;
        }

        public RTCycle AddNewCycle(string description, string id)
        {
            var cycle = new RTCycle(description);
            AddCycle(cycle, id);
            return cycle;
        }

        /// <summary>
        /// Добавляет обработчик в список для остановки.
        /// </summary>
        public void AddBackgroundWorker(BackgroundWorker worker)
        {
            lock (_backgroundWorkers)
            {
                _backgroundWorkers.Add(worker);
            }
        }

        /// <summary>
        /// Удаляет обработчик остановки из списка.
        /// </summary>
        public void RemoveBackgroundWorker(BackgroundWorker worker)
        {
            lock (_backgroundWorkers)
            {
                _backgroundWorkers.Remove(worker);
            }
        }

        /// <summary>
        /// Lists ToString of each live cycle, then the Description of each working background
        /// worker, taking each lock in turn.
        /// </summary>
        public string[] AliveThreadDescriptions
        {
            get
            {
                var list = new List<string>();

                lock (_cycles)
                {
                    foreach (var cycle in _cycles.Values)
                    {
                        if (cycle.IsAlive)
                            list.Add(cycle.ToString());
                    }
                }

                lock (_backgroundWorkers)
                {
                    foreach (BackgroundWorker worker in _backgroundWorkers)
                    {
                        if (worker.Working)
                            list.Add(worker.Description);
                    }
                }

                return list.ToArray();
            }
        }

        /// <summary>
        /// Counts the same items that AliveThreadDescriptions lists; StopAll polls it to decide
        /// when to stop waiting.
        /// </summary>
        public int AliveThreadCount
        {
            get
            {
                int i = 0;

                lock (_backgroundWorkers)
                {
                    foreach (BackgroundWorker worker in _backgroundWorkers)
                    {
                        if (worker.Working)
                            i++;
                    }
                }

                lock (_cycles)
                {
                    foreach (var cycle in _cycles.Values)
                    {
                        if (cycle.IsAlive)
                            i++;
                    }
                }

                return i;
            }
        }

        /// <summary>
        /// Counts every registered cycle and background worker, running or not.
        /// </summary>
        public int CyclesCount
        {
            get
            {
                int i = 0;
                lock (_cycles)
                {
                    i = _cycles.Count;
                }
                int j = 0;
                lock (_backgroundWorkers)
                {
                    j = _backgroundWorkers.Count;
                }
                return i + j;
            }
        }

        public CyclesStatistic Statistic => _statistic;

        /// <summary>
        /// Copied under the lock, so callers may iterate while cycles are added or removed.
        /// </summary>
        public RTCycle[] Cycles
        {
            get
            {
                RTCycle[] ret;

                lock (_cycles)
                {
                    ret = new RTCycle[_cycles.Count];
                    _cycles.Values.CopyTo(ret, 0);
                }

                return ret;
            }
        }

        public BackgroundWorker[] BackgroundWorkers
        {
            get
            {
                lock (_backgroundWorkers)
                {
                    return _backgroundWorkers.ToArray();
                }
            }
        }

        /// <summary>
        /// Forces everything still registered to end; only StopAll calls it, once the wait has run
        /// out.
        /// </summary>
        private void Terminate()
        {
            foreach (var worker in Cycles)
            {
                worker.Terminate();
            }

            foreach (var worker in BackgroundWorkers)
            {
                worker.Terminate();
            }
        }

        public void RemoveAll()
        {
            // Stopping comes before disposing so that cycles are first asked to finish.
            StopAll();
            // This loop runs under the lock on the cycle dictionary.
            lock (_cycles)
            {
                foreach (var cycle in _cycles.Values)
                {
                    cycle.Dispose();
                }

                _cycles.Clear();
            }
        }

        public void StopAll()
        {
            try
            {
                foreach (var cycle in Cycles)
                {
                    cycle.StopAsynch();
                }

                foreach (var cycle in BackgroundWorkers)
                {
                    cycle.Stop();
                }

                DateTime stopTime = DateTime.UtcNow;
                // Example: if one cycle keeps running, the loop sleeps 50 ms at a time until one
                // minute has passed since stopTime, then falls through to Terminate.
                while (AliveThreadCount > 0 && (DateTime.UtcNow - stopTime < WaitStopThreads))
                {
                    Thread.Sleep(50);
                }

                if (AliveThreadCount > 0)
                {
                    Terminate();
                }
            }
            catch (Exception ex)
            {
                // Any failure while stopping is traced and swallowed, so StopAll itself throws
                // nothing.
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Stops, disposes and clears all cycles through RemoveAll.
        /// </summary>
        public void Dispose()
        {
            RemoveAll();
        }
    }
}
