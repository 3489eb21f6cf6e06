using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Library;
using SelbeLia.Cycles;
using SelbeLiaLib;

namespace SelbeLia.RT.Statistic
{
    /// <summary>
    /// The runtime's statistics service, one a runtime session in RTManager's services. It keeps the
    /// registered holders by StatisticName and registers its own cycle just before the cycles start;
    /// the cycle writes each holder's StatisticInfo to the trace log every WritingTimeout.
    /// </summary>
    public class StatisticService : IStatisticService, IWorker
    {
        private readonly Dictionary<string, IStatisticHolder> _holders = new Dictionary<string, IStatisticHolder>();
        private readonly Dictionary<IStatisticHolder, DateTime> _lastWriting = new Dictionary<IStatisticHolder, DateTime>();
        private volatile bool _cycleRegistered;

        public StatisticService(RTManager manager)
        {
            manager.PrepareRuntime += OnPrepareRuntime;
        }

        /// <summary>
        /// Cycles can be added only before RTCycles.Start at prsStartRuntime, so the cycle is
        /// registered at the stage before it.
        /// </summary>
        private void OnPrepareRuntime(RTManager sender, EPrepareRuntimeState state)
        {
            if (state != EPrepareRuntimeState.prsBeforeStart)
                return;
            sender.RTCycles.AddNewCycle(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1), "Запись статистики", "StatisticCycle", this);
            _cycleRegistered = true;
        }

        #region IStatisticService

        /// <summary>
        /// A holder with the name of one registered before replaces it; its first writing comes one
        /// WritingTimeout after registration.
        /// </summary>
        public void RegisterStatisticHolder(IStatisticHolder holder)
        {
            lock (_holders)
            {
                _holders[holder.StatisticName] = holder;
                _lastWriting[holder] = DateTime.UtcNow;
            }
        }

        public bool CycleRegisterd
        {
            get { return _cycleRegistered; }
        }

        public IStatisticHolder GetStatisticHolder(string name)
        {
            lock (_holders)
            {
                IStatisticHolder holder;
                _holders.TryGetValue(name, out holder);
                return holder;
            }
        }

        #endregion

        #region IWorker

        public bool Update()
        {
            var now = DateTime.UtcNow;
            IStatisticHolder[] due;
            lock (_holders)
            {
                due = _holders.Values.Where(holder => now - _lastWriting[holder] >= holder.WritingTimeout).ToArray();
                foreach (var holder in due)
                    _lastWriting[holder] = now;
            }
            foreach (var holder in due)
                Write(holder);
            return true;
        }

        #endregion

        /// <summary>
        /// Writes the browsable properties of StatisticInfo and its dynamic values: one line each when
        /// ExpandProperties is set, else all in one line.
        /// </summary>
        private static void Write(IStatisticHolder holder)
        {
            var info = holder.StatisticInfo;
            var values = new List<string>();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(info, new Attribute[] { BrowsableAttribute.Yes }))
                values.Add(property.DisplayName + " = " + property.GetValue(info));
            var dynamicInfo = info as IDynamicStatisticInfo;
            if (dynamicInfo != null)
                values.AddRange(dynamicInfo.GetDynamicStatisticInfo().Select(item => item.Key + " = " + item.Value));
            if (holder.ExpandProperties)
            {
                foreach (var value in values)
                    TimedTrace.WriteTimed("Statistic {0}: {1}", holder.StatisticName, value);
            }
            else
            {
                TimedTrace.WriteTimed("Statistic {0}: {1}", holder.StatisticName, string.Join("; ", values));
            }
        }
    }
}
