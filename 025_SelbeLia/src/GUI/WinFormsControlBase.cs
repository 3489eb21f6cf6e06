/*
 * Base Windows Forms user control exposed to COM as a visual control that a host switches between
 * design and runtime through put_DesignMode. Controls built with isInvalidateByTimer share one
 * process-wide 500 ms timer. They are attached while visible in runtime and detached when hidden,
 * switched to design mode or disposed. Each tick refreshes them through UpdateView, Invalidate and
 * OnTimerTick, and also flips a shared blink flag. A Transparent background switches painting
 * styles and the window's WS_EX_TRANSPARENT style. The class also reads ambient properties from
 * the host site, opens help topics and performs COM registration.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using SelbeLia.Hlp;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using AlvaVio.Library;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Gui.Windowless;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Interop.Win32;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.RT.ObjectCall;
using SelbeLiaLib;

namespace SelbeLia.GUI
{
    [ComVisible(true)]
    [Guid("8F90F0D5-C0F1-40B6-9CCE-CE34115DC916")]
    public class WinFormsControlBase : UserControl, IVisualControl, IRTObject, IVVShell
    {
        #region Fields

        // ReSharper disable once InconsistentNaming
        [NonSerialized] protected bool isInvalidateByTimer;
        /// <summary>
        /// Tracks whether Timer_Tick is attached, so every subscribe and unsubscribe path checks it
        /// and never attaches twice.
        /// </summary>
        [NonSerialized] protected bool isSubscribeOnTimer;

        /// <summary>
        /// Set by put_Attribute. HostTreeItem reads it, so it needs a non-null put_Attribute first.
        /// </summary>
        [NonSerialized] protected IAttributeHlp _attribute;

        /// <summary>
        /// True in runtime mode, that is, after put_DesignMode(0).
        /// </summary>
        [NonSerialized] protected bool _started;

        #endregion

        #region Constructors

        public WinFormsControlBase() : this(false)
        {
        }

        public WinFormsControlBase(bool isInvalidateByTimer)
        {
            this.isInvalidateByTimer = isInvalidateByTimer;
            // Only timer-driven controls follow visibility; others never join the shared timer.
            if (isInvalidateByTimer)
            {
                this.VisibleChanged += VisualControlBase_VisibleChanged;
            }

            // Destroying the window handle disposes the control, so it cannot be reused after its
            // handle is gone; a handle destroyed only to be recreated leaves it alive.
            this.HandleDestroyed += VisualControlBase_HandleDestroyed;
        }

        #endregion

        [Browsable(false)]
        public ITreeItemHlp HostTreeItem
        {
            get { return _attribute.TreeItem; }
        }

        private void VisualControlBase_HandleDestroyed(object sender, EventArgs e)
        {
            // The Disposing check keeps a handle destroyed during disposal from re-entering
            // Dispose.
            if (RecreatingHandle || Disposing)
                return;
            Dispose(true);
        }

        protected override void Dispose(bool disposing)
        {
            // A disposed control leaves the shared timer, which is never stopped.
            if (isSubscribeOnTimer)
            {
                isSubscribeOnTimer = false;
                staticTimer.Tick -= Timer_Tick;
            }
            base.Dispose(disposing);
        }

        private void VisualControlBase_VisibleChanged(object sender, EventArgs e)
        {
            // Outside runtime, visibility changes do nothing; ToRuntime subscribes later if the
            // control is visible.
            if (!isInvalidateByTimer || !_started)
                return;

            if (Visible && !isSubscribeOnTimer)
            {
                isSubscribeOnTimer = true;
                staticTimer.Tick += Timer_Tick;
            }
            else if (!Visible && isSubscribeOnTimer)
            {
                isSubscribeOnTimer = false;
                staticTimer.Tick -= Timer_Tick;
            }
        }

        // ReSharper disable once InconsistentNaming
        [DispId(-501)]
        [DisplayName("Цвет фона")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // For transparency, double buffering is turned off and Opaque with full user
                // painting is turned on, so the background is not erased. An existing window gets
                // WS_EX_TRANSPARENT now; a later one gets it through CreateParams.
                if (value == Color.Transparent)
                {
                    SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, false);
                    SetStyle(
                        ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
                    if (IsHandleCreated)
                        User32.SetWindowExStyle(Handle, User32.WindowExStyles.WS_EX_TRANSPARENT, true);
                }
                else if (base.BackColor == Color.Transparent)
                {
                    // This runs only when leaving Transparent for another colour; it reverses
                    // Opaque and the extended style.
                    SetStyle(ControlStyles.Opaque, false);
                    if (IsHandleCreated)
                        User32.SetWindowExStyle(Handle, User32.WindowExStyles.WS_EX_TRANSPARENT, false);
                }

                // The base value is set last, because the branch above compares against the old
                // colour.
                base.BackColor = value;
            }
        }

        #region Other properties

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Checked when the window is created, covering a Transparent colour that was set
                // before a handle existed.
                if (BackColor == Color.Transparent)
                {
                    cp.ExStyle |= (int) User32.WindowExStyles.WS_EX_TRANSPARENT; // make the control transparent
                }

                return cp;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Called on every tick, before the _started check in Timer_Tick.
        /// </summary>
        protected virtual void UpdateView()
        {
        }

        #endregion

        #region Design Mode

        // Methods and handlers

        protected virtual void ToRuntime()
        {
            // if visible - create handlers
            if (isInvalidateByTimer && Visible && !isSubscribeOnTimer)
            {
                // Covers a control that was already visible when runtime began, since
                // VisibleChanged ignored it while not started.
                isSubscribeOnTimer = true;
                staticTimer.Tick += Timer_Tick;
            }
        }

        protected virtual void ToDesign()
        {
            // destroy handlers
            if (isSubscribeOnTimer)
            {
                isSubscribeOnTimer = false;
                staticTimer.Tick -= Timer_Tick;
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The view is updated before invalidation, so the repaint shows the new state.
            UpdateView();

            if (_started)
            {
                Invalidate(true);
                OnTimerTick();
            }
        }

        protected virtual void OnTimerTick()
        {
        }

        /// <summary>
        /// One timer is shared by every instance in the process. It is a Windows Forms timer, so
        /// ticks arrive through the message loop of the thread that first initializes this class.
        /// </summary>
        private static readonly StaticTimer staticTimer = new StaticTimer();

        public class StaticTimer
        {
            private readonly Timer _timer;

            public StaticTimer()
            {
                _timer = new Timer { Interval = RedrawInterval };
                _timer.Tick += OnTimer;
                _timer.Enabled = true;
            }

            private void OnTimer(object sender, EventArgs e)
            {
                // The flag is flipped before subscribers are notified, so they see the new phase.
                // At 500 ms a full on/off cycle takes one second.
                _isLightBlink = !_isLightBlink;
                FireTick();
            }

            private bool _isLightBlink;
            public bool IsLightBlink
            {
                get { return _isLightBlink; }
            }

            public event EventHandler Tick;

            private void FireTick()
            {
                Tick?.Invoke(this, EventArgs.Empty);
            }

            private static int RedrawInterval = 500;
        }


        [Browsable(false)]
        public bool IsLightBlink
        {
            get { return staticTimer.IsLightBlink; }
        }

        [Browsable(false)]
        public bool RuntimeMode
        {
            get { return !SelbeLiaHlp.Instance.DesignMode; }
        }

        // ReSharper restore InconsistentNaming

        #endregion

        #region Implementing ActiveX interfaces

        // Necessary ActiveX interfaces
        // ReSharper disable InconsistentNaming
        public virtual void put_Attribute(object pUnkAttr)
        {
            // A non-null argument must be an IAttribute, or the cast throws.
            _attribute = pUnkAttr == null ? null : IAttributeHlp.New((IAttribute) pUnkAttr);
        }

        public virtual void put_FunkBlockRID(string wszRID)
        {
        }

        void IVisualControl.get_DefaultSize(out short psWidth, out short psHeight)
        {
            // The unchecked int to short cast wraps sizes above 32767; for example, 40000 becomes
            // -25536.
            psWidth = (short) Width;
            psHeight = (short) Height;
        }

        public virtual void put_ProxyManager(object pUnkProxy)
        {
        }

        public virtual void get_FBName(out string pbstrFBName)
        {
            pbstrFBName = null;
        }

        object IVisualControl.PerformDrop(int bRButton, int wndHost)
        {
            return null;
        }

        public virtual void SetFBConnection(string szConnectionString, uint dwFlags)
        {
        }

        public virtual bool IsPinDataChanged(bool bReset)
        {
            return false;
        }

        public virtual string get_FunkBlockRID()
        {
            return null;
        }

        void IRTObject.get_DesignMode(out int pbDesignMode)
        {
            // Reports 0 in runtime and 1 in design, the inverse of _started.
            pbDesignMode = _started ? 0 : 1;
        }

        public virtual void put_DesignMode(int bDesignMode)
        {
            // Any nonzero value means design mode.
            _started = bDesignMode == 0;
            if (_started)
                ToRuntime();
            else
                ToDesign();
        }

        protected virtual int GetHelpTopicID()
        {
            // Takes the first HelpTopicAttribute on the type, inherited ones included, or 0 when
            // there is none.
            return (CollectionUtils.GetFirstElem(GetType().GetCustomAttributes(typeof(HelpTopicAttribute), true)) as HelpTopicAttribute)?.TopicID ?? 0;
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // A placeholder attribute with topic 0 still supplies FileName for the path below.
            var attribute = CollectionUtils.GetFirstElem(GetType().GetCustomAttributes(typeof(HelpTopicAttribute), true)) as HelpTopicAttribute;
            if (attribute == null)
                attribute = new HelpTopicAttribute(0);

            var link = System.IO.Path.Combine(PathUtils.ExecutableDirectory, attribute.FileName);

            var topicId = GetHelpTopicID();
            // Help opens only for a nonzero topic, and the event is marked handled only then. The
            // topic comes from GetHelpTopicID, so overrides can change it.
            if (topicId != 0)
            {
                hevent.Handled = true;
                Help.ShowHelp(this, link, HelpNavigator.TopicId, GetHelpTopicID().ToString());
            }
        }

        protected void NotifyChanged()
        {

            // Notifies the designer's change service of a change; outside a designer site, nothing
            // happens.
            var cc = Site == null ? null : Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (cc == null)
                return;

            cc.OnComponentChanging(this, null);
            cc.OnComponentChanged(this, null, null, null);
        }

        protected object GetAmbientProperty(int dispid)
        {
            return GetAmbientProperty(this, dispid);
        }

        protected ControlStateFlags ControlStateFlags
        {
            // Unboxing requires the ambient value to be a boxed uint; null or another type throws.
            get { return (ControlStateFlags) (uint) GetAmbientProperty(-5503); }
        }

        public static object GetAmbientProperty(Control control, int dispid)
        {
            // The host's own site interface is tried first; otherwise reflection reaches the
            // Windows Forms ActiveX instance and its OLE client site.
            INetControlElementSite site = control.Site as INetControlElementSite;
            if (site != null)
                return site.GetAmbientProperty(dispid);
            object instance = typeof (Control).GetProperty("ActiveXInstance", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty).GetValue(control, null);
            var pclientsite = instance.GetType().GetMethod("GetClientSite", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, null);
            if (pclientsite == null)
            {
                // With no client site, the ambient property is reported as null.
                return null;
            }
            return Util.GetProperty(pclientsite, dispid);
        }

        [ComRegisterFunction]
        protected static void RegisterFunction(Type t)
        {
            if (System.Attribute.GetCustomAttributes(typeof(CatIDAttribute), true).Length == 0)
                return;
            // Category registration comes first, then ActiveX registration; false here and true in
            // the PerUser variants selects the per-user form.
            ComCategoryRegistrator.RegisterFunction(t);
            new ActiveXRegistrator(t, false).Register();
        }

        [ComUnregisterFunction]
        protected static void UnregisterFunction(Type t)
        {
            if (System.Attribute.GetCustomAttributes(typeof(CatIDAttribute), true).Length == 0)
                return;
            ComCategoryRegistrator.UnregisterFunction(t);
            new ActiveXRegistrator(t, false).Unregister();
        }

        protected static void UnregisterFunctionPerUser(Type t)
        {
            if (System.Attribute.GetCustomAttributes(typeof(CatIDAttribute), true).Length == 0)
                return;
            ComCategoryRegistrator.UnregisterFunctionPerUser(t);
            new ActiveXRegistrator(t, true).Unregister();
        }

        protected static void RegisterFunctionPerUser(Type t)
        {
            if (System.Attribute.GetCustomAttributes(typeof(CatIDAttribute), true).Length == 0)
                return;
            ComCategoryRegistrator.RegisterFunctionPerUser(t);
            new ActiveXRegistrator(t, true).Register();
        }
        // ReSharper restore InconsistentNaming

        #endregion

        #region Implementing IVVShell interface

        void IVVShell.UpdateLinks()
        {
        }

        void IVVShell.Next()
        {
        }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        int IVVShell.RunMode { get; set; }

        uint IVVShell.ControlFlags
        {
            // Flags come from the type's ControlOptionsAttribute; the setter discards assigned
            // values.
            get { return (uint)ControlOptionsAttribute.GetOptions(this); }
            set { }
        }


        [Browsable(false)]
        public IMnemoInfoHlp MnemoInfo
        {
            get
            {
                // The ambient property yields null when the host supplies no context manager.
                var context = GetAmbientProperty(1021) as IOcStateContextManager;
                if (context == null)
                    return null;

                return context.Info;
            }
        }
        #endregion
    }
}
