
/*
 * Stop aborts this worker's thread at once instead of waiting for Work to poll CheckForStop.
 * Terminate does nothing, so StopAndWait's timeout adds no second abort.
 */
namespace SelbeLia.RT
{
    public abstract class UnstoppableBackgroundWorker : BackgroundWorker
    {
        protected UnstoppableBackgroundWorker(string description, bool registerInRtManager)
            : base(description, registerInRtManager)
        {
        }

        protected UnstoppableBackgroundWorker(string description) : base(description)
        {
        }

        protected UnstoppableBackgroundWorker()
        {
        }

        public override void Terminate()
        {
            
        }

        protected override void OnStop()
        {
            // Stop has already set the Stoping state, so Working is true and TerminateInternal
            // aborts the thread.
            TerminateInternal();
        }
    }
}
