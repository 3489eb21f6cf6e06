/*
 * Exposes cycle timing statistics to the rest of the program and keeps a registry of named
 * threads. ComCycleStatistic wraps one CycleHlp and reads its totals and per-block figures on
 * demand, turning the uint.MaxValue sentinel into null. CyclesStatistic holds the list of
 * ICycleStatistic entries, filled by AddComStatistic or AddStatistic. It serves them by
 * description, as a dynamic key/value dictionary, or as XML through SaveForErrorReport, which
 * copies them into the plain Statistic and DetailedStatistic classes. The thread registry is
 * guarded by locking _threads, and dead threads are pruned on each registration or read.
 */
namespace SelbeLia.Cycles
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml.Serialization;
    using AlvaVio.Library;
    using SelbeLia.Hlp;
    using SelbeLia.RT;
    using SelbeLia.RT.Statistic;
    using SelbeLiaLib;

    /// <summary>
    /// Reads every value live from the wrapped cycle on each access. Only Description and Period
    /// are copied at construction, so a later change of the cycle's name or period is not seen
    /// here.
    /// </summary>
    public class ComCycleStatistic : ICycleStatistic
    {
        public ComCycleStatistic(CycleHlp cycle)
        {
            Cycle = cycle;
            Description = cycle.Name;
            Period = cycle.Period;
        }

        public CycleHlp Cycle { get; }

        /// <summary>
        /// Временные данные обо всех компонентах цикла
        /// </summary>
        public DetailedStatistic[] GetDetailedStatistics()
        {
            // One entry per block of the cycle, in the cycle's own index order.
            var result = new DetailedStatistic[Cycle.Cycle.Count];
            for (int i = 0; i < result.Length; i++)
            {
                uint? average = null;
                uint? min = null;
                uint? max = null;
                // The native call reports uint.MaxValue for a figure it has no value for, and each
                // such figure stays null. For example, minTime 12 and maxTime uint.MaxValue give
                // Min 12 and Max null.
                Cycle.Cycle.GetFBScanInfo(i, out uint minTime, out uint maxTime, out uint averageTime);
                if (minTime != uint.MaxValue)
                    min = minTime;
                if (maxTime != uint.MaxValue)
                    max = maxTime;
                if (averageTime != uint.MaxValue)
                    average = averageTime;

                result[i] = new DetailedStatistic
                {
                    Description = Cycle.Cycle.GetFBLongName(i),
                    Average = average, // average
                    Count = (uint)Cycle.GetFBStatisticValue(i, ECycleStatIndex.csiTotalCount),
                    Last = (uint)Cycle.GetFBStatisticValue(i, ECycleStatIndex.csiLastWorkTime), // last
                    Min = min, // min
                    Max = max // max
                };
            }

            return result;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive long name. The first matching block wins, and
        /// null is returned when none matches; the fields are built the same way as in
        /// GetDetailedStatistics.
        /// </summary>
        public DetailedStatistic GetDetailedStatistic(string name)
        {
            var count = Cycle.Cycle.Count;
            for (int i = 0; i < count; i++)
            {
                var comName = Cycle.Cycle.GetFBLongName(i);
                if (comName != name)
                    continue;
                uint? average = null;
                uint? min = null;
                uint? max = null;
                Cycle.Cycle.GetFBScanInfo(i, out uint minTime, out uint maxTime, out uint averageTime);
                if (minTime != uint.MaxValue)
                    min = minTime;
                if (maxTime != uint.MaxValue)
                    max = maxTime;
                if (averageTime != uint.MaxValue)
                    average = averageTime;
                return new DetailedStatistic
                {
                    Description = comName,
                    Average = average, // average
                    Count = (uint)Cycle.GetFBStatisticValue(i, ECycleStatIndex.csiTotalCount),
                    Last = (uint)Cycle.GetFBStatisticValue(i, ECycleStatIndex.csiLastWorkTime), // last
                    Min = min, // min
                    Max = max // max
                };
            }
            return null;
        }
        public string Description { get; }
        public double Period { get; }
        public double Average => Cycle.Average;
        public double Min => Cycle.Min;
        public double Max => Cycle.Max;

        /// <summary>
        /// Two values joined by a slash: the current work time, then the last work time, each
        /// passed through CycleStatistic.Format.
        /// </summary>
        public string WorkTime
        {
            get 
            { 
                var fullWork = Cycle.GetStatisticValue(ECycleStatIndex.csiCurWorkTime);
                var busy = Cycle.GetStatisticValue(ECycleStatIndex.csiLastWorkTime);
                return string.Format("{0}/{1}", CycleStatistic.Format(fullWork), CycleStatistic.Format(busy));                
            }
        }
        public string CurrentOperation => string.Empty;
        /// <summary>
        /// The average work time is divided by 1000 before formatting, so 2500 becomes 2.5.
        /// </summary>
        public double BusyTime => CycleStatistic.Format(Cycle.GetStatisticValue(ECycleStatIndex.csiAveWorkTime) / 1000.0);

        public long Count => (long)Cycle.GetStatisticValue(ECycleStatIndex.csiTotalCount);

        /// <summary>
        /// Fixed values: a cycle wrapped here reports no thread, stack trace or current operation.
        /// </summary>
        public Thread Thread => null;

        public string StackTrace => string.Empty;

        /// <summary>
        /// A reset is requested by asking the cycle for the csiCommandReset index; the returned
        /// value is discarded.
        /// </summary>
        public void Reset()
        {
            Cycle.GetStatisticValue(ECycleStatIndex.csiCommandReset);
        }
    }

    /// <summary>
    /// Plain snapshot of one ICycleStatistic. Its public fields are what XmlSerializer writes as
    /// elements when SaveForErrorReport builds the report file.
    /// </summary>
    public class Statistic
    {
        public string Description;
        public double Period;
        public double Average;
        public double Min;
        public double Max;
        public string WorkTime;
        public string CurrentOperation;
        public double BusyTime;
        public long Count;

        public List<DetailedStatistic> DetailedStatistics;
    }

    /// <summary>
    /// One row per block of a cycle. The DisplayName attributes give the caption for each column,
    /// and null in a nullable value means no measurement was available.
    /// </summary>
    public class DetailedStatistic
    {
        [DisplayName("Описание")]
        public string Description { get; set; }
        [DisplayName("Среднее (мс)")]
        public uint? Average { get; set; }
        [DisplayName("Минимум (мс)")]
        public uint? Min { get; set; }
        [DisplayName("Максимум (мс)")]
        public uint? Max { get; set; }
        [DisplayName("Последнее (мс)")]
        public uint? Last { get; set; }
        [DisplayName("Количество")]
        public uint? Count { get; set; }
    }

    public class CyclesStatistic : IStatisticHolder, IDynamicStatisticInfo
    {
        /// <summary>
        /// Null when UseDebugManager was false at construction or the COM object could not be
        /// created. Every use goes through ?., so the calls are then skipped.
        /// </summary>
        private readonly IDebugManagerEx _debugManager;
        /// <summary>
        /// Static and read only in the constructor, so it must be set before an instance is created
        /// to have any effect.
        /// </summary>
        public static bool UseDebugManager = true;

        public CyclesStatistic()
        {
            // Creates the COM object registered under this CLSID. Any exception is swallowed, so
            // construction does not fail because of it.
            try
            {
                if (UseDebugManager)
                    _debugManager = (IDebugManagerEx)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8CB9E815-9580-449C-A624-87E4E4F3F0CA")));
            }
            catch { }
        }

        /// <summary>
        /// Writes the statistics of the running cycles to fullFileName as an XML list of Statistic,
        /// creating or overwriting the file.
        /// </summary>
        public static void SaveForErrorReport(string fullFileName)
        {
            // ToArray takes a copy, so the loop indexes a fixed snapshot. Because each pass adds
            // exactly one entry, list[i] pairs with ar[i].
            var ar= RTManager.Instance.RTCycles.Statistic.Data.ToArray();
            var list = new List<Statistic>(ar.Length);
            for (int i = 0; i < ar.Length; i++)
            {
                var item = ar[i];
                list.Add(new Statistic()
                {
                    Description = item.Description,
                    Period = item.Period,
                    Average = item.Average,
                    Min = item.Min,
                    Max = item.Max,
                    WorkTime = item.WorkTime,
                    CurrentOperation = item.CurrentOperation,
                    BusyTime = item.BusyTime,
                    Count = item.Count,
                });
                // For entries that are not ComCycleStatistic, the as cast passes null.
                CyclesStatisticsViewModel.FillDetailedStatistics(item as ComCycleStatistic, list[i]);
            }
            // FileShare.None keeps other openers out while the XML is written, and the using block
            // closes the file even if serialization throws.
            using (var stream = new FileStream(fullFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                new XmlSerializer(typeof(List<Statistic>)).Serialize(stream, list);
        }

        /// <summary>
        /// Insertion order is kept. Lookups by description return the first match, so a later entry
        /// with the same description is not reached by them.
        /// </summary>
        private readonly List<ICycleStatistic> _statistics = new List<ICycleStatistic>();

        [Browsable(false)]
        public List<ICycleStatistic> Data => _statistics;

        /// <summary>
        /// A new array on each read, holding only the ComCycleStatistic entries.
        /// </summary>
        [Browsable(false)]
        public ComCycleStatistic[] ComStatistics => _statistics.OfType<ComCycleStatistic>().ToArray();

        /// <summary>
        /// Returns a copy taken under the lock after pruning dead threads, so callers can enumerate
        /// it while other threads register.
        /// </summary>
        [Browsable(false)]
        public Dictionary<Thread, string> ActiveThreads
        {
            get
            {
                lock (_threads)
                {
                    FilterThreads();
                    var result = new Dictionary<Thread, string>();
                    foreach (var item in _threads)
                        result.Add(item.Key, item.Value);
                    return result;
                }
            }
        }

        /// <summary>
        /// Maps each thread to its registered name; every access in this class locks on this
        /// dictionary itself.
        /// </summary>
        public Dictionary<Thread, string> _threads = new Dictionary<Thread, string>();

        public int CompCount
        {
            get
            {
                // Zero when no ScanManager has been assigned.
                return (ScanManager?.TotalCompCount ?? 0);
            }
        }

        /// <summary>
        /// Kept out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public ScanManagerHlp ScanManager;

        public void AddStatistic(ICycleStatistic statistic)
        {
            Data.Add(statistic);
        }

        /// <summary>
        /// Adds one wrapper per cycle of the project's scan manager. Calling it again adds a second
        /// set with the same descriptions, which GetStatistic will not reach.
        /// </summary>
        public void AddComStatistic()
        {
            var scanManager = RTManager.Instance.Project.ScanManager;
            foreach (var cycle in scanManager.Cycles)
            {
                _statistics.Add(new ComCycleStatistic(cycle));
            }
        }

        public ICycleStatistic GetStatistic(string description)
        {
            return _statistics.FirstOrDefault(x => x.Description == description);
        }

        public ComCycleStatistic GetComStatistic(string description)
        {
            // Returns null when no wrapper has that description. The type test inside the
            // predicate means the cast sees only a ComCycleStatistic or null.
            return (ComCycleStatistic)_statistics.FirstOrDefault(x => x.Description == description && x is ComCycleStatistic);
        }

        /// <summary>
        /// The first call from a thread records its name and passes its managed id to the debug
        /// manager. Later calls from the same thread change nothing, not even the name.
        /// </summary>
        public void RegisterCurrentThread(string name)
        {
            lock (_threads)
            {
                var thread = Thread.CurrentThread;
                if (!_threads.ContainsKey(thread))
                {
                    // Pruning before each insert keeps dead threads from piling up in the
                    // dictionary.
                    FilterThreads();
                    _threads[thread] = name;
                    _debugManager?.DoAction(EDebugManagerAction.dmaRegisterNewThread, (uint)thread.ManagedThreadId);
                }
            }
        }

        /// <summary>
        /// Only informs the debug manager. The thread is not added to _threads, and each call sends
        /// the notification again.
        /// </summary>
        public void RegisterRTThread(string name)
        {
            _debugManager?.DoAction(EDebugManagerAction.dmaRegisterNewThread, (uint)Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// Records another thread by name without notifying the debug manager; an already
        /// registered thread keeps its first name.
        /// </summary>
        public void RegisterThread(string name, Thread thread)
        {
            lock (_threads)
            {
                if (_threads.ContainsKey(thread))
                    return;
                FilterThreads();
                _threads[thread] = name;
            }
        }

        /// <summary>
        /// The caller must hold the lock on _threads. Dead threads are collected first and removed
        /// afterwards, because removing keys while enumerating the dictionary would throw
        /// InvalidOperationException.
        /// </summary>
        private void FilterThreads()
        {
            var toRemove = new List<Thread>();
            foreach (var item in _threads.Keys)
            {
                if (!item.IsAlive)
                    toRemove.Add(item);
            }
            foreach (var item in toRemove)
            {
                _threads.Remove(item);
            }
        }

        /// <summary>
        /// Delegates to each entry's own Reset, in list order.
        /// </summary>
        public void Reset()
        {
            foreach (var item in _statistics)
            {
                item.Reset();
            }
        }

        #region IStatisticHolder Members
        
        [Browsable(false)]
        public TimeSpan WritingTimeout { get { return TimeSpan.FromMinutes(30); } }

        [Browsable(false)]
        public string StatisticName { get { return "CyclesStatistic"; } }

        [Browsable(false)]
        public object StatisticInfo { get { return this; } }

        [Browsable(false)]
        public bool ExpandProperties { get { return false; } }

        #endregion IStatisticHolder Members

        #region IDynamicStatisticInfo Members
        
        /// <summary>
        /// Four entries per statistic, keyed by its description in brackets. For example,
        /// description Main gives [Main].WorkTime, [Main].Average, [Main].Max and [Main].Count.
        /// Entries with the same description overwrite earlier ones instead of failing.
        /// </summary>
        public IDictionary<string, object> GetDynamicStatisticInfo()
        {
            var result = new Dictionary<string, object>();

            foreach (var item in _statistics)
            {
                result["[" + item.Description + "].WorkTime"] = item.WorkTime;
                result["[" + item.Description + "].Average"] = item.Average;
                result["[" + item.Description + "].Max"] = item.Max;
                result["[" + item.Description + "].Count"] = (object)item.Count;
            }
            return result;
        }

        #endregion IDynamicStatisticInfo Members
    }
}
