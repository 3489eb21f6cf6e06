/*
 * Base window that gives each derived window the Red.ico icon and a fresh 32-hex-digit token. Once
 * the window is initialized, it registers the window and its DataContext on TrayBus, and it
 * disposes that registration when the window closes.
 */
using System;

namespace SolreVel.View
{
    using Common;

    using SolreVel.Bus;

    /// <summary>
    /// Базовый класс для окон SolreVel
    /// </summary>
    public class WindowBase : System.Windows.Window
    {
        /// <summary>
        /// Токен окна
        /// </summary>
        protected string WindowToken { get; private set; }

        private System.IDisposable _regsterToken;

        public WindowBase()
        {
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(
                new Uri("pack://application:,,,/Red.ico", UriKind.RelativeOrAbsolute));
            this.WindowToken = Guid.NewGuid().ToString("N");
            this.Initialized += this.WindowBase_Initialized;
            this.Closed += this.WindowBase_Closed;
        }

        private void WindowBase_Initialized(object sender, EventArgs e)
        {
            // DataContext is read when Initialized fires, so a data context assigned later is not
            // part of this registration.
            this._regsterToken = (TrayBus.Instance as TrayBus).RegisterInstances(this, this.DataContext);
        }

        private void WindowBase_Closed(object sender, EventArgs e)
        {
            this._regsterToken?.Dispose();
        }
    }
}
