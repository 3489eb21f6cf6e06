/*
 * Runs a delegate on a worker thread. Start takes the delegate as its first argument and the rest
 * as its parameters, and the worker's result is whatever the delegate returns. Neither wrapper
 * registers in RTManager.
 */
using System;
using System.Linq;

namespace SelbeLia.RT
{
    public class BackgroundWrapper : UnstoppableBackgroundWorker
    {
        public BackgroundWrapper(string description) : base(description, false)
        {
        }

        protected override object Work(object[] args)
        {
            // If args[0] is not this delegate type, the cast throws and ThreadHandler records the
            // exception as the worker's error.
            var func = (Func<BackgroundWorker, object[], object>) args[0];
            // Start(f, 5, "x") gives parameters [5, "x"], and f also receives this worker so it
            // can call ReportProgress or CheckForStop.
            var parameters = args.Skip(1).ToArray();
            return func(this, parameters);
        }
    }

    public class StoppableBackgroundWrapper : BackgroundWorker
    {
        public StoppableBackgroundWrapper(string description):base(description, false)
        {
        }

        protected override object Work(object[] args)
        {
            // Here Stop only sets the Stoping state, so the delegate must call CheckForStop itself
            // to end early.
            var func = (Func<BackgroundWorker, object[], object>)args[0];
            var parameters = args.Skip(1).ToArray();
            return func(this, parameters);
        }
    }
}
