using System;
using System.Windows.Forms;

namespace AlvaVio.Library.Services.ThreadsWatcher
{
    /// <summary>
    /// Невидимая форма потока интерфейса: ее таймер три раза в секунду отмечает службе, что
    /// очередь сообщений этого потока обрабатывается.
    /// </summary>
    internal class HiddenForm : Form
    {
        private readonly Timer _timer;

        public HiddenForm(ThreadsWatcherService service)
        {
            ShowInTaskbar = false;
            // Дескриптор создается без показа формы, чтобы таймер работал в этом потоке.
            CreateHandle();
            _timer = new Timer { Interval = 333 };
            _timer.Tick += (sender, e) => service.OnTick();
            _timer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Stop();
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
