/*
 * Runs the overridable Update step again and again on the worker thread from the base class, until
 * NeedToStop is set or Update returns false. Work times each pass with a high-resolution timer. It
 * then waits for the rest of the period, but never less than the minimum pause: with a 1 s period
 * and a 200 ms pause, a 900 ms pass is followed by a 200 ms wait and a 300 ms pass by a 700 ms
 * wait. SkipWaitingEndOfCycle signals the shared event to cut one wait short. Dispose stops the
 * thread before marking the object disposed.
 */
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using System;
using System.Threading;

namespace SelbeLia.RT.Cycles
{
    /// <summary>
    /// Фоновый поток, выполняющий свою функцию периодически с указанным периодом + минимальной паузой между периодами.
    /// </summary>
    public abstract class PeriodicalBackgroundWorker : BackgroundWorker, IDisposable
    {
		private TimeSpan _period;
		private TimeSpan _pause;
        protected bool _disposed = false;
        /// <summary>
        /// Auto-reset, so one Set releases a single pending or next wait, and several Sets made
        /// before a wait count as one.
        /// </summary>
        private AutoResetEvent _waitAtTheEndOfCurrentCycle = new AutoResetEvent(false);

        public PeriodicalBackgroundWorker(TimeSpan period, TimeSpan pause)
        {
            _period = period;
            _pause = pause;
        }

        /// <summary>
        /// Пользовательская обработка цикла воркера.
        /// </summary>
        /// <returns>
        /// Если потоку необходимо остановиться, возвращаемое значение - значение false.
        /// </returns>
        public virtual bool Update()
        {
            return true;
        }

        /// <summary>
        /// Returns true when the event is signalled and false on timeout. Once the object is
        /// disposed it returns true at once, so the loop does not block on a closed handle.
        /// </summary>
        private bool WaitEvent(TimeSpan timeout, AutoResetEvent ev)
        {
            if (_disposed)
                return true;
            try
            {
                return ev.WaitOne(timeout, false);
            }
            catch (ObjectDisposedException)
            {
                return true;
            }
        }

        /// <summary>
        /// Пропускает ожидание до конца текуще цикла. Дополнительные завершения цикла не выполняются.
        /// </summary>
        public override void SkipWaitingEndOfCycle()
        {
            if (!_disposed)
                _waitAtTheEndOfCurrentCycle.Set();
        }

        protected override object Work(object[] args)
        {
            try
            {
                HighPerformanceTimer timer = new HighPerformanceTimer();
                while (!NeedToStop)
                {
                    timer.Start();
                    try
                    {
                        // An exception thrown by Update is logged and the loop goes on; only a
                        // false return ends it early.
                        if (!Update())
                            break;
                    }
                    catch (Exception e)
                    {
                        TimedTrace.WriteException(false, e, this);
                    }
                    TimeSpan d = timer.DurationInterval;
                    TimeSpan remainPeriod = _period - d;
                    TimeSpan actualPause = remainPeriod > _pause ? remainPeriod : _pause;
                    WaitEvent(actualPause, _waitAtTheEndOfCurrentCycle);
                }
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e, this);
            }

            return null;
        }

		public virtual void Dispose()
        {
            if (!_disposed)
            {
                try
                {
                    // StopAndWait is given 60000. Any exception it throws is logged, and _disposed
                    // is set either way.
                    StopAndWait(60000);
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(e, this);
                }

                _disposed = true;
            }
        }
    }
}
