/*
 * Runs a worker synchronously while reporting its progress to the host's long-operation indicator.
 * Run opens the indicator with a range of 100, and a one-second Windows Forms timer pushes
 * progress increases to it. Dispose closes the indicator only if Run opened it.
 */
using System;
using System.Windows.Forms;
using SelbeLia.Hlp;
using SelbeLia.RT;

namespace SelbeLia.Services.WindowService
{
    public class SilentBackgroundOperationProgress : IDisposable
    {
        private readonly BackgroundWorker _worker;
        private readonly Timer _timer;
        private bool _started = false;
        private int _lastProgress = 0;

        public SilentBackgroundOperationProgress(BackgroundWorker worker)
        {
            _worker = worker;
            // A Windows Forms timer ticks only while messages are pumped, so during StartSync it
            // depends on the DoEvents call in _worker_UpdateEvent.
            _timer = new Timer { Interval = 1000 };
            _timer.Tick += _timer_Tick;
        }

        public void Run(params object[] args)
        {
            SelbeLiaHlp.Instance.StartLongOperation(_worker.Description, 100);
            _started = true;
            UpdateState();

            _timer.Start();
            _worker.UpdateEvent += _worker_UpdateEvent;
            _worker.SubStateUpdated += _worker_SubStateUpdated;
            _worker.StartSync(args);
            _worker.UpdateEvent -= _worker_UpdateEvent;
            _worker.SubStateUpdated -= _worker_SubStateUpdated;
        }
        private void UpdateState()
        {
            // Only the increase is reported: Progress 35 after a previous 20 gives a tick of 15
            // and leaves _lastProgress at 35, while a zero or falling value reports nothing.
            var progress = _worker.Progress - _lastProgress;
            if (progress > 0)
            {
                SelbeLiaHlp.Instance.LongOperationTick(progress);
                _lastProgress += progress;
            }
            _worker.Update();
        }

        private static void _worker_UpdateEvent() => Application.DoEvents();

        private static void _worker_SubStateUpdated(string message) => SelbeLiaHlp.Instance.LongOperationTick(message);

        private void _timer_Tick(object sender, EventArgs e)
        {
            UpdateState();
        }

        public void Dispose()
        {
            // The flag makes a second Dispose, or one without Run, skip StopLongOperation.
            if (_started)
            {
                _started = false;
                SelbeLiaHlp.Instance.StopLongOperation();
            }
            _timer.Dispose();
        }
    }
}
