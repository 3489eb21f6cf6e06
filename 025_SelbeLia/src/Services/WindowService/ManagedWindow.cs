/*
 * WinForms counterpart of the WPF managed window, with all thread work routed through the
 * singleton's ThreadHolder. The constructor caches the holder, the main window handle and
 * WindowsManagementService. NewThreadSave builds windows on the holder's thread. ShowThreadSafe
 * and CloseThreadSafe act directly when already on that thread and otherwise queue through it.
 * Show registers the window with the service through OnLoaded after a modeless show, and closing
 * reports back once through OnClosed.
 */
using System;
using System.Windows.Forms;
using AlvaVio.Library;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Interop.Win32;
using SelbeLia.Hlp;

namespace SelbeLia.Services.WindowService
{
    public class ManagedWindow : Form, IAbstractWindow
    {
        protected ThreadHolder _holder;
        protected WindowsManagementService _service;
        protected int _mainWindowHandle;
        protected bool _closed, _disposed, _isVisible = false;

        /// <summary>
        /// Builds T on the holder's thread so the form belongs to that thread. The lambda writes
        /// the new window into the captured local that is returned below.
        /// </summary>
        public static T NewThreadSave<T>() where T : ManagedWindow, new()
        {
            T result = null;

            ThreadHolder holder = SelbeLiaHlp.Instance.ThreadHolder;
            if (holder.IsThreadTheSame)
            {
                result = new T();
            }
            else
            {
                holder.Invoke(new System.Threading.ThreadStart(() => {result = new T();}));
            }

            return result;
        }

        /// <summary>
        /// If the singleton is null, the constructor returns early, leaving _holder and _service
        /// null and no events hooked.
        /// </summary>
        protected ManagedWindow()
        {
            var mscd = SelbeLiaHlp.Instance;
            if (mscd == null)
                return;

            _holder = mscd.ThreadHolder;
            _mainWindowHandle = (int)mscd.MainWindowHandle;
            _service = mscd.GetService<WindowsManagementService>();
            FormClosed += Window_Closed;
            Disposed += Window_Disposed;
        }

        /// <summary>
        /// Simply mirrors design mode, in which DialogWindowInDesign windows are shown with
        /// ShowDialog.
        /// </summary>
        public bool IsModal => _service.Design; 

        public void ShowThreadSafe(bool visible = true)
        {
            bool design = _service.Design;
            // The mode is read once and captured, so a queued Show uses the value that passed this
            // check.
            if ((!RuntimeWindow && !design) || (!DesignWindow && design)) throw new Exception("Не могу открыть окно в текущем режиме работы");
            if (_holder.IsThreadTheSame)
                Show(design, visible);
            else
                _holder.BeginInvoke(new System.Threading.ThreadStart(() => Show(design, visible))); 
            
        }

        public void CloseThreadSafe()
        {
            if (_holder.IsThreadTheSame)
                Close();
            else
                _holder.BeginInvoke(new System.Threading.ThreadStart(Close)); 
        }

        /// <summary>
        /// On the first show, before a handle exists, the requested visibility is replaced by
        /// _isVisible. So Show(design, false) creates the handle but keeps the window hidden.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            if (!IsHandleCreated)
            {                                
                value = _isVisible;
                this.CreateHandle();
            }
            base.SetVisibleCore(value);
        }

        protected void Show(bool design, bool visible = true)
        {
            // Must be set before Show or ShowDialog, because both reach SetVisibleCore, which
            // reads it.
            _isVisible = visible;
            // The modal design branch never calls OnLoaded; only the modeless path registers the
            // window with the service.
            if (DialogWindowInDesign && design)
                ShowDialog(Win32Window.FromInt32(_mainWindowHandle));
            else
            {
                Show();
                // Show has created the handle by now, so ownership is set after it.
                User32.SetWindowOwner(Handle, (IntPtr)_mainWindowHandle);
                BringToFront();
                OnLoaded();
            }
        }

        #region Load and Closed

        protected virtual void OnLoaded()
        {
            try
            {
                _service.OnLoad(this);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
                this.Close();
            }
        }

        protected virtual void OnClosed()
        {
            try
            {
                _service.OnClosed(this);
                SelbeLiaHlp.Instance?.SetForegroundWindow();
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }

        /// <summary>
        /// The _closed flag makes OnClosed run at most once, even if FormClosed is raised again.
        /// </summary>
        private void Window_Closed(object sender, FormClosedEventArgs e)
        {
            if (_closed) return;
            _closed = true;
            OnClosed();
        }

        /// <summary>
        /// _disposed is set only here, by the Disposed event.
        /// </summary>
        private void Window_Disposed(object sender, EventArgs e) => _disposed = true;

        #endregion

        #region IAbstractWindowImplementation

        public string SourceID { get; set; }

        public virtual WindowOptions Options => WindowOptions.DesignWindow | WindowOptions.RuntimeWindow;
        public bool RuntimeWindow => (Options & WindowOptions.RuntimeWindow) != 0;
        public bool DesignWindow => (Options & WindowOptions.DesignWindow) != 0;
        public bool SingletonWindow => (Options & WindowOptions.SingletonWindow) != 0;
        public bool DialogWindowInDesign => (Options & WindowOptions.DialogWindowInDesign) != 0;

        /// <summary>
        /// Marshals through Control.Invoke to the form's own thread, unlike ShowThreadSafe, which
        /// goes through the ThreadHolder.
        /// </summary>
        public void Invoke(Action method) => base.Invoke(method);

        public void BeginInvoke(Action method) => base.BeginInvoke(method);

        void IAbstractWindow.Close() => this.Close();

        #endregion
    }
}
