using System;
using System.Drawing;
using System.Windows.Forms;
using AlvaVio.Library.Gui;

namespace SelbeLia.RT
{
    /// <summary>
    /// Shown while the runtime stops and some cycle threads are still alive: it closes by itself
    /// as soon as none is left (checked twice a second).
    /// </summary>
    public class ShutdownForm : Form
    {
        private readonly Timer _timer = new Timer { Interval = 500 };
        private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public ShutdownForm()
        {
            Text = "Завершение исполнения";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ClientSize = new Size(360, 90);
            Controls.Add(_label);
            _timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Shows the window over the given parent window (0: none) until the threads end.
        /// </summary>
        public void ShowWindow(int parentHandle, string message)
        {
            _label.Text = message ?? "Ожидание завершения потоков исполнения...";
            _timer.Start();
            if (!ThreadsAlive())
                return;
            if (parentHandle != 0)
                ShowDialog(Win32Window.FromInt32(parentHandle));
            else
                ShowDialog();
        }

        public void StopTimer()
        {
            _timer.Stop();
        }

        private static bool ThreadsAlive()
        {
            return RTManager.HasInstance && RTManager.Instance.RTCycles != null && RTManager.Instance.RTCycles.AliveThreadCount > 0;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (!ThreadsAlive())
            {
                _timer.Stop();
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
