using System;
using System.Threading;
using System.Windows.Threading;

namespace SelbeLia.Hlp
{
    /// <summary>
    /// Runs delegates on the thread that initialized it (the host's main thread, whose message
    /// loop serves the dispatcher), synchronously or queued.
    /// </summary>
    public class ThreadHolder
    {
        private Dispatcher _dispatcher;
        private Thread _thread;

        public void InitializeByThread()
        {
            _thread = Thread.CurrentThread;
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        public bool IsThreadTheSame
        {
            get { return Thread.CurrentThread == _thread; }
        }

        public object Invoke(Delegate method)
        {
            return InvokeParams(method, new object[0]);
        }

        /// <summary>
        /// Calls at once on the holder's own thread, otherwise waits for the call on that thread.
        /// </summary>
        public object InvokeParams(Delegate method, object[] args)
        {
            if (IsThreadTheSame)
                return method.DynamicInvoke(args);
            return _dispatcher.Invoke(method, args);
        }

        public void BeginInvoke(Delegate method, params object[] args)
        {
            _dispatcher.BeginInvoke(method, args);
        }
    }
}
