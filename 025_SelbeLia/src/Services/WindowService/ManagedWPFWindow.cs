/*
 * Base WPF window that registers itself with WindowsManagementService. The constructor caches the
 * main window handle and the service from the SelbeLiaHlp singleton, then hooks Loaded and Closed,
 * which report to the service through OnLoaded and OnClosed. The Options flags decide whether the
 * window may open in design or runtime mode and whether it shows modally in design. ShowThreadSave
 * checks the mode and queues the show on the window's dispatcher, while ShowThreadUnsafe shows on
 * the calling thread.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using AlvaVio.Library;
using AlvaVio.Library.Interop.Win32;
using AlvaVio.Library.Windows;
using SelbeLia.Hlp;

namespace SelbeLia.Services.WindowService
{
    public class ManagedWPFWindow : CustomWindow, IAbstractWindow
    {
        protected bool _disposed = false;
        private readonly int _mainWindowHandle;
        protected readonly WindowsManagementService _service;

        /// <summary>
        /// If the singleton is null, the constructor returns early, leaving _service null and the
        /// Loaded and Closed handlers unattached.
        /// </summary>
        protected ManagedWPFWindow()
        {
            var mscd = SelbeLiaHlp.Instance;
            if (mscd == null)
                return;

            // The handle is stored as an int and cast back to IntPtr when the owner is set in
            // Show.
            _mainWindowHandle = (int)mscd.MainWindowHandle;
            _service = mscd.GetService<WindowsManagementService>();
            Loaded += Window_Loaded;
            Closed += Window_Closed;
        }

        public virtual WindowOptions Options => WindowOptions.DesignWindow | WindowOptions.RuntimeWindow;
        protected bool IsDisposed => _disposed;

        /// <summary>
        /// In design mode with DialogWindowInDesign, the window shows modally and this call blocks.
        /// Otherwise it shows modeless and, if asked, is owned by the main window through both
        /// User32 and WindowInteropHelper.Owner.
        /// </summary>
        public void ShowThreadUnsafe(bool SetOwner)
        {
            if (DialogWindowInDesign && _service.Design)
            {
                base.ShowDialog();
            }
            else
            {
                if (SetOwner)
                {
                    var helper = new WindowInteropHelper(this);
                    User32.SetWindowOwner(helper.Handle, SelbeLiaHlp.Instance.MainWindowHandle);
                    helper.Owner = SelbeLiaHlp.Instance.MainWindowHandle;
                }

                base.Show();
                base.Activate();
            }
        }

        public void ShowThreadSave()
        {
            bool design = _service.Design;
            // For example, Options without RuntimeWindow outside design mode throws here. The mode
            // is read once and captured, so the queued Show uses this same value.
            if ((!RuntimeWindow && !design) || (!DesignWindow && design)) throw new Exception("Не могу открыть окно в текущем режиме работы");

            // BeginInvoke only queues the work, so exceptions thrown inside Show do not reach this
            // caller.
            base.Dispatcher.BeginInvoke(new Action(() => Show(design)));
            
        }

        public void CloseThreadSave() => base.Dispatcher.BeginInvoke(new Action(base.ForcedClose));

        private void Show(bool design)
        {
            if (DialogWindowInDesign && design) base.ShowDialog();
            else
            {
                base.Show();
                var helper = new WindowInteropHelper(this);
                User32.SetWindowOwner(helper.Handle, (IntPtr)_mainWindowHandle);
                base.Activate();
            }
        }

        #region Load and Closed

        /// <summary>
        /// A failure while registering with the service is traced, and the window then closes
        /// itself.
        /// </summary>
        protected virtual void OnLoaded()
        {
            try
            {
                _service.OnLoad(this);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
                base.Close();
            }
        }

        /// <summary>
        /// Disposes the hosted Control if it is disposable, unregisters the window and returns
        /// focus to the main window. _disposed is set even if any of these steps throws.
        /// </summary>
        protected virtual void OnClosed()
        {
            try
            {
                if (base.Control is IDisposable disp) disp.Dispose();
                _service.OnClosed(this);
                SelbeLiaHlp.Instance?.SetForegroundWindow();
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }

            _disposed = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) => OnLoaded();

        private void Window_Closed(object sender, EventArgs e) => OnClosed();

        #endregion

        #region IAbstractWindowImplementation

        public string SourceID { get; set; }
        /// <summary>
        /// Each flag property tests its own bit in Options, so a subclass that overrides Options
        /// changes all four at once.
        /// </summary>
        public bool RuntimeWindow => (Options & WindowOptions.RuntimeWindow) != 0;
        public bool DesignWindow => (Options & WindowOptions.DesignWindow) != 0;
        public bool SingletonWindow => (Options & WindowOptions.SingletonWindow) != 0;
        public bool DialogWindowInDesign => (Options & WindowOptions.DialogWindowInDesign) != 0;

        public void Invoke(Action method) => base.Dispatcher.Invoke(method);

        public void BeginInvoke(Action method) => base.Dispatcher.BeginInvoke(method);

        void IAbstractWindow.Close() => base.Close();

        #endregion
    }
}
