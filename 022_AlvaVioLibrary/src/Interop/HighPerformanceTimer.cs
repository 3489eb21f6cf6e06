using System;
using System.Diagnostics;

namespace AlvaVio.Library.Interop
{
    /// <summary>
    /// Измерение интервалов по счетчику высокого разрешения (QueryPerformanceCounter через Stopwatch).
    /// </summary>
    public class HighPerformanceTimer
    {
        private long _startTicks;
        private long _stopTicks;

        public bool Started { get; private set; }

        public void Start()
        {
            _startTicks = Stopwatch.GetTimestamp();
            Started = true;
        }

        public void Stop()
        {
            _stopTicks = Stopwatch.GetTimestamp();
            Started = false;
        }

        /// <summary>
        /// Интервал от Start до Stop.
        /// </summary>
        public TimeSpan Duration
        {
            get { return ToTimeSpan(_stopTicks - _startTicks); }
        }

        /// <summary>
        /// Время от Start до сейчас; таймер продолжает идти.
        /// </summary>
        public TimeSpan CurrentDuration
        {
            get { return ToTimeSpan(Stopwatch.GetTimestamp() - _startTicks); }
        }

        /// <summary>
        /// Останавливает таймер и возвращает интервал от Start.
        /// </summary>
        public TimeSpan DurationInterval
        {
            get
            {
                Stop();
                return Duration;
            }
        }

        private static TimeSpan ToTimeSpan(long ticks)
        {
            return TimeSpan.FromTicks((long) (ticks * ((double) TimeSpan.TicksPerSecond / Stopwatch.Frequency)));
        }
    }
}
