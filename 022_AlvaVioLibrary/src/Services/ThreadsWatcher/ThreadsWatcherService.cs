/*
 * Runs a watchdog on a background thread that wakes every 100 ms and increments a counter, which
 * `OnTick` resets to zero. When the counter passes `Timeout*10` cycles, `NotResponding` is raised
 * once per hang and a `NotRespondingForm` is shown periodically. Once ticks resume, the flag is
 * cleared and the form hidden. `Dispose` sets the wait handle so the loop exits after its current
 * cycle. `FormCounter` measures the time between successive ticks, and `ThreadsInfo` supplies the
 * threads whose stacks `DumpThreadsState` prints.
 */
using System;
using System.Runtime.Remoting;
using System.Threading;
using AlvaVio.Library.Statistics;
using System.Windows.Forms;
using System.Text;

namespace AlvaVio.Library.Services.ThreadsWatcher
{
    /// <summary>
    /// Занимается мониторингом скадиного потока
    /// отказ проекта начинает отображаться после отсутствия активности не менее: 60(s) * 3(Tick/s) * 10(cycle/Tick)
    /// </summary>
    public class ThreadsWatcherService : IDisposable
    {
        private Thread _thread;
        /// <summary>
        /// Written by the watcher thread and by whichever thread calls `OnTick`.
        /// </summary>
        private volatile int _cyclesWithoutTick;
        private HiddenForm _hiddenForm;
        private bool _notRespondingInvoked;
        private bool _disposed;
        /// <summary>
        /// Acts both as the 100 ms delay between cycles and as the stop signal set by `Dispose`.
        /// </summary>
        private AutoResetEvent _waitAtTheEndOfCurrentCycle = new AutoResetEvent(false);
        /// <summary>
        /// Measured in seconds, because the threshold is `Timeout*10` cycles of at least 100 ms
        /// each.
        /// </summary>
        public int Timeout = 60;

        private PeriodCounter _formCounter = new PeriodCounter();
        public readonly ThreadsInfo ThreadsInfo = new ThreadsInfo();

        /// <summary>
        /// Starts the first `FormCounter` measurement before the watcher thread runs, then
        /// registers the constructing thread under the name "Main".
        /// </summary>
        public ThreadsWatcherService()
        {
            _hiddenForm = new HiddenForm(this);
            FormCounter.OnBegin();
            _thread = new Thread(Start);
            _thread.Start();
            ThreadsInfo.RegisterCurrentThread("Main");
        }

        /// <summary>
        /// Возникает после определения отказа
        /// </summary>
        public event Action<object> NotResponding;
        public event Action<object> CreateErrorReport;

        public void InvokeCreateErrorReport()
        {
            Action<object> handler = CreateErrorReport;
            if (handler != null) handler(this);
        }

        public void InvokeNotResponding()
        {
            Action<object> handler = NotResponding;
            if (handler != null) handler(this);
        }

        /// <summary>
        /// For example, the default `Timeout` of 60 gives 600 cycles, which is roughly 60 seconds
        /// or more without a tick.
        /// </summary>
        private int FormTickCountTimeout
        {
            get { return Timeout*10; }
        }

        private void Start()
        {
            // The form is created on the watcher thread, and `Application.DoEvents` below pumps
            // this thread's messages. That keeps the form working even while the watched thread is
            // stalled.
            NotRespondingForm form = new NotRespondingForm(this);
            // Each pass waits up to 100 ms; the loop ends once `Dispose` sets the event.
            do
            {
                // Exceptions from event handlers or the form are swallowed so the watchdog keeps
                // looping.
                try
                {
                    _cyclesWithoutTick++;
                    if (_cyclesWithoutTick > FormTickCountTimeout)
                    {
                        if(!_notRespondingInvoked)
                        {
                            _notRespondingInvoked = true;
                            this.InvokeNotResponding();
                        }

                        // With `Timeout` 60 the threshold is 600, so the form is shown at cycles
                        // 1800, 3600 and so on, about every 180 seconds during a hang.
                        if (_cyclesWithoutTick % (FormTickCountTimeout * 3) == 0)
                        {
                            form.Show();
                        }
                    }
                    else if (_cyclesWithoutTick <= 1)
                    {
                        // A count of 0 or 1 means `OnTick` ran within the last cycle. Clearing the
                        // flag lets the next hang raise `NotResponding` again.
                        if (_notRespondingInvoked)
                        {
                            _notRespondingInvoked = false;
                        }
                        if (form.Visible)
                        {
                            form.Hide();
                        }
                    }
                    Application.DoEvents();
                }
                catch
                {
                }
            } 
            while (!_waitAtTheEndOfCurrentCycle.WaitOne(100, true));
        }

        public PeriodCounter FormCounter
        {
            get { return _formCounter; }
        }

        /// <summary>
        /// Only signals the loop to stop; it does not wait for the watcher thread to finish.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                _waitAtTheEndOfCurrentCycle.Set();
                _hiddenForm.Dispose();
                _hiddenForm = null;
            }
        }

        /// <summary>
        /// Closes the current `FormCounter` measurement with a value of 1 and immediately starts
        /// the next one, so each measured duration is the interval between two ticks.
        /// </summary>
        public void OnTick()
        {
            _cyclesWithoutTick = 0;
            FormCounter.OnEnd(1);
            FormCounter.OnBegin();
        }

        /// <summary>
        /// Works on a snapshot of the live registered threads, writing one stack block per thread,
        /// headed by its registered name.
        /// </summary>
        public string DumpThreadsState()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var pair in ThreadsInfo.ActiveThreads)
            {
                sb.AppendFormat("Stack for thread {0} : \n{1}\n\n", pair.Value, ProcessHlp.GetThreadStack(pair.Key));
            }
            return sb.ToString();
        }

        public void RegisterCurrentThread(string name)
        {
            ThreadsInfo.RegisterCurrentThread(name);
        }
    }
}
