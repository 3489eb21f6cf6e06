/*
 * Base Windows Forms user control that displays a function block's visual pins and is driven by a
 * host through COM interfaces. The host passes in an attribute, a RID, a proxy manager and a
 * design-mode flag, and the control stores them in a VisualFBConnector. In runtime mode, pin
 * notifications queue at most one window invalidation until the next paint. Controls created with
 * timer redraw share one static 500 ms timer while they are visible and in runtime mode. On each
 * tick they update their view, repaint and may raise the polling priority of the block's visual
 * output pins, using a cached controller found by walking up the tree.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FB.VisualFB;
using SelbeLia.Hlp;
using SelbeLia.Common.Interfaces;
using AlvaVio.Library;
using AlvaVio.Library.Interop.WinAPI;
using AlvaVio.Library.Interop.Win32;
using System.Collections.Generic;
using System.Drawing;

namespace FB.VisualFB
{
    /// <summary>
    /// Базовый класс пользоватеского контрола для визуализации свойств ФБ
    /// В конструкторе необходимо установить AutoScaleMode = AutoScaleMode.None
    /// </summary>
    [ComVisible(true)]
    [Guid("6A2FFC20-DF81-42e9-9BF6-E9B285A8D9E9")]
    public partial class VisualControlBase : UserControl, SelbeLiaLib.IVisualControl, SelbeLiaLib.IRTObject, INetVisualControl
    {
        /// <summary>
        /// Holds the binding state set through the COM members below (attribute, RID, proxy
        /// manager, design mode); it is assigned once in a constructor and read by almost every
        /// member.
        /// </summary>
        [Browsable(false)]
        public readonly VisualFBConnector FBConnector;

        /// <summary>
        /// Caches the controller's priority, but only once a controller has been found; while none
        /// is found the priority property answers 0 and asks again next time.
        /// </summary>
        private int? _defaultPriorityOfVisualControl;
        /// <summary>
        /// Raw window handle captured in HandleCreated; a zero value makes OnPinReceive skip
        /// invalidation because no window exists yet.
        /// </summary>
        private IntPtr windowHandle;
	    /// <summary>
	    /// Marks that the controller lookup has run, so a null result is cached as well as a found
	    /// controller.
	    /// </summary>
	    private bool _cachedControllerAssigned;
	    private INetController _cachedController;
	    /// <summary>
	    /// Fixed at construction; when false the control never subscribes to the shared timer.
	    /// </summary>
	    private bool isInvalidateByTimer;
        /// <summary>
        /// Tracks whether Timer_Tick is currently attached to the shared timer, so it is added or
        /// removed at most once.
        /// </summary>
        private bool isSubscribeOnTimer;
        private string _visualFBRid;

        /// <summary>
        /// ID контрола визуализируемого ФБ.
        /// </summary>
        [Browsable(false)]
        public string VisualFBRid
        {
            // Plain stored value; nothing in this class reads it.
            get { return _visualFBRid; }
            set { _visualFBRid = value; }
        }

        /// <summary>
        /// The default constructor creates a control that is repainted only on pin notifications,
        /// not by the timer.
        /// </summary>
        public VisualControlBase() : this(false)
        {
        }

	    /// <summary>
	    /// One instance is shared by all controls; its event lets many controls redraw on the same
	    /// beat.
	    /// </summary>
	    public class StaticTimer
	    {
            /// <summary>
            /// At 500 ms the blink flag flips twice a second, giving one full on/off cycle per
            /// second.
            /// </summary>
            private static int RedrawInterval = 500;
            private Timer _timer;
            private bool _isLightBlink;

		    public StaticTimer()
		    {
                // Timer here is the Windows Forms timer, so Tick is raised on the UI thread that
                // created the static instance.
                _timer = new Timer();
                _timer.Interval = RedrawInterval;
			    _timer.Tick += OnTimer;
                _timer.Enabled = true;
            }

            void OnTimer(object sender, EventArgs e)
            {
                // The flag flips before subscribers run, so every control reads the same blink
                // phase during one tick.
                _isLightBlink = ! _isLightBlink;
                FireTick();
            }

            public bool IsLightBlink
            {
                get { return _isLightBlink; }
            }

            public event EventHandler Tick;

            private void FireTick()
            {
                if (Tick != null)
                    Tick(this, EventArgs.Empty);
            }
	    }

	    /// <summary>
	    /// Static, so it is created once when the class is first used and all instances share it.
	    /// </summary>
	    private static readonly StaticTimer staticTimer = new StaticTimer();

        /// <summary>
        /// Guards the repaint-queued flag, since pin notifications may arrive outside the paint
        /// cycle.
        /// </summary>
        private readonly object _lockRepaint = new object();

        /// <param name="isInvalidateByTimer">Перерисовка по таймеру</param>
	    public VisualControlBase(bool isInvalidateByTimer)
        {
            // The connector receives this control, so it can reach back to it.
            FBConnector = new VisualFBConnector(this);

            DoubleBuffered = true;

            this.isInvalidateByTimer = isInvalidateByTimer;
            if (isInvalidateByTimer)
            {
                // Only timer-redrawn controls follow visibility, so hidden controls stop receiving
                // ticks.
                this.VisibleChanged += VisualControlBase_VisibleChanged;
            }

            HandleCreated += VisualControlBase_HandleCreated;
            HandleDestroyed += VisualControlBase_HandleDestroyed;
            MouseDoubleClick += VisualControlBase_MouseDoubleClick;
        }

        void VisualControlBase_MouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Triggered by the window handle being destroyed.
        /// </summary>
        void VisualControlBase_HandleDestroyed(object sender, EventArgs e)
        {
            // Losing the window handle disposes the whole control, unless the handle is being
            // recreated or the control is already being disposed.
            if (!RecreatingHandle && !Disposing && !IsDisposed)
                Dispose(true);
        }

        void VisualControlBase_VisibleChanged(object sender, EventArgs e)
        {
            // Design mode never subscribes; a control that goes hidden leaves the shared timer and
            // rejoins when it is shown again.
            if (isInvalidateByTimer && FBConnector != null && !FBConnector.DesignMode)
            {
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
        }

        void VisualControlBase_HandleCreated(object sender, EventArgs e)
        {
            // Reading Handle here is safe because the handle already exists inside this event.
            windowHandle = this.Handle;
        }

        /// <summary>
        /// This constructor only stores the given connector; it sets no double buffering and
        /// attaches none of the handle, visibility or mouse handlers.
        /// </summary>
        public VisualControlBase(VisualFBConnector customConnector)
        {
            FBConnector = customConnector;
        }

        /// <summary>
        /// Set when an invalidation is sent and cleared when painting starts, so a burst of pin
        /// changes causes one repaint.
        /// </summary>
        private bool _repaintQueued;

        protected override void OnPaint(PaintEventArgs e)
        {
            // Cleared before painting, so a pin change that arrives during this paint queues a new
            // repaint.
            _repaintQueued = false;
            base.OnPaint(e);
        }

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                //Увы, работает только при вызове при инициализации контрола.
                if (value == Color.Transparent)
                {
                    // A transparent control turns off double buffering and paints itself as
                    // opaque, so the parent's pixels behind it are not erased.
                    SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, false);
                    SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
                    if (IsHandleCreated)
                    {
                        // The existing window gets the transparent extended style right away;
                        // windows created later get it from CreateParams.
                        AlvaVio.Library.Interop.Win32.User32.SetWindowExStyle(Handle, AlvaVio.Library.Interop.Win32.User32.WindowExStyles.WS_EX_TRANSPARENT, true);
                    }
                }
                else if (base.BackColor == Color.Transparent)
                {
                    // Leaving transparency clears only Opaque and the extended style; the
                    // double-buffer styles are left as they are.
                    SetStyle(ControlStyles.Opaque, false);
                    if (IsHandleCreated)
                    {
                        AlvaVio.Library.Interop.Win32.User32.SetWindowExStyle(Handle, AlvaVio.Library.Interop.Win32.User32.WindowExStyles.WS_EX_TRANSPARENT, false);
                    }
                }

                base.BackColor = value;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;

                //Что бы быть прозрачным нужно использовать опцию
                if (BackColor == Color.Transparent)
                {
                    // An extended style bit is added when the back color is transparent, so a
                    // window created or recreated later keeps the setting.
                    cp.ExStyle |= 0x20;
                }

                return cp;
            }
        }

        /// <summary>
        /// Called when the host switches to runtime; subscribes only if the control is already
        /// visible, otherwise the visibility handler subscribes when it is shown.
        /// </summary>
        protected virtual void ToRuntime()
        {
	        if (isInvalidateByTimer && Visible && !isSubscribeOnTimer)
	        {
                isSubscribeOnTimer = true;
                staticTimer.Tick += Timer_Tick;
            }
        }

        /// <summary>
        /// Called when the host switches to design mode; detaches from the shared timer whatever
        /// the visibility.
        /// </summary>
        protected virtual void ToDesign()
        {
	        if (isSubscribeOnTimer)
	        {
                isSubscribeOnTimer = false;
                staticTimer.Tick -= Timer_Tick;
            }
        }

        /// <summary>
        /// Hook run on every timer tick before the repaint; it runs even in design mode if the
        /// control is still subscribed.
        /// </summary>
        protected virtual void UpdateView()
        {
        }

	    /// <summary>
	    /// Hook for derived controls, called for every pin notification whether or not the value
	    /// changed or a repaint was queued.
	    /// </summary>
	    protected virtual void OnPinReceive(int pinID, bool valueChanged)
	    {
	    }

        void INetVisualControl.OnPinReceive(int pinID, bool valueChanged)
        {
            // Cheap checks run first without the lock; a hidden control or one with no window gets
            // no invalidation.
            if (valueChanged && windowHandle != IntPtr.Zero && !_repaintQueued && Visible)
            {
                lock (_lockRepaint)
                {
                    // Checked again under the lock so two concurrent notifications do not both
                    // invalidate.
                    if (!_repaintQueued)
                    {
                        _repaintQueued = true;
                        // Invalidates the whole client area; the background is erased only when
                        // the control is not Opaque, so transparent controls keep the parent's
                        // pixels.
                        AlvaVio.Library.Interop.Win32.User32.InvalidateRect(windowHandle, null, !GetStyle(ControlStyles.Opaque));
                    }
                }
            }

            OnPinReceive(pinID, valueChanged);
        }

        [DisplayName("ФБ")]
        [Description("Имя связанного ФБ в дереве")]
        [Category("Общие")]
        public string FullFbName
        {
            get
            {
                // Any exception while reading the tree name is swallowed, and the property then
                // reports an empty string.
                try
                {
                    if (FBConnector != null && FBConnector.TreeItemHlp != null)
                        return FBConnector.TreeItemHlp.FullName;
                }
                catch
                {
                }

                return string.Empty;
            }
        }

        #region IVisualControl Members

        void SelbeLiaLib.IVisualControl.put_Attribute(object pUnkAttr)
        {
            // A null attribute clears the connector's attribute; otherwise the COM object is
            // wrapped in a helper.
            FBConnector.Attribute = pUnkAttr != null ? IAttributeHlp.New((SelbeLiaLib.IAttribute)pUnkAttr) : null;
        }

        void SelbeLiaLib.IVisualControl.put_FunkBlockRID(string wszRID)
        {
            FBConnector.Rid = wszRID;
        }

        /// <summary>
        /// The host asks for the current width and height, converted to 16-bit values.
        /// </summary>
        void SelbeLiaLib.IVisualControl.get_DefaultSize(out short psWidth, out short psHeight)
        {
            psWidth = (short)Width;
            psHeight = (short)Height;
        }

        void SelbeLiaLib.IVisualControl.put_ProxyManager(object pUnkProxy)
        {
            FBConnector.ProxyManager = new ProxyManagerHlp((SelbeLiaLib.IMSProxyManager)pUnkProxy);
        }

        void SelbeLiaLib.IVisualControl.get_FBName(out string pbstrFBName)
        {
            pbstrFBName = FBConnector.FBName;
        }

        object SelbeLiaLib.IVisualControl.PerformDrop(int bRButton, int wndHost)
        {
            return null;
        }

        void SelbeLiaLib.IVisualControl.SetFBConnection(string szConnectionString, uint dwFlags)
        {
            // The connection string is split on newlines, and its second line is taken as the
            // child attribute RID; for "A\nR7" the RID is "R7". A string with no newline causes an
            // index exception.
            string[] connectionInfo = szConnectionString.Split('\n');
            string newAttrRid = connectionInfo[1];
            // The RID is resolved under the current attribute's tree item; if it is not found, the
            // call ends without changing anything.
            ITreeItemHlp triAttr = FBConnector.Attribute.TreeItem.GetChild(newAttrRid) as ITreeItemHlp;
            if (triAttr == null)
                return;

            // Looks up which control types may display the target block's type; an empty list is
            // an error.
            List<Type> allowedControls = VisualControlChooser.GetControlsTypes(triAttr.FBObject.GetType());
            if (allowedControls.Count == 0)
            {
                throw new Exception("У ВФБ не заданно ни одного контрола.");
            }

            // The control is rebound only if its own type is allowed for the new block; otherwise
            // the request is ignored without an error.
            if (allowedControls.Contains(this.GetType()))
            {
                FBConnector.Rid = newAttrRid;
            }
        }

        bool SelbeLiaLib.IVisualControl.IsPinDataChanged(bool bReset)
        {
            return FBConnector.IsPinDataChanged(bReset);
        }

        string SelbeLiaLib.IVisualControl.get_FunkBlockRID()
        {
            return FBConnector.Rid;
        }

        #endregion IVisualControl Members

        #region IRTObject Members

        void SelbeLiaLib.IRTObject.get_DesignMode(out int pbDesignMode)
        {
            // Converts the boolean to the COM convention: 1 for design, 0 for runtime.
            pbDesignMode = FBConnector.DesignMode ? 1 : 0;
        }

        void SelbeLiaLib.IRTObject.put_DesignMode(int bDesignMode)
        {
            // Any nonzero value means design mode. The connector flag is set before the switch so
            // ToRuntime and ToDesign see the new mode.
            FBConnector.DesignMode = bDesignMode != 0;
            if (bDesignMode == 0)
                ToRuntime();
            else
                ToDesign();
        }
        #endregion IRTObject Members

        void Timer_Tick(object sender, EventArgs e)
        {
	        // The view update runs first, so the repaint and priority update below see the new
	        // state.
	        UpdateView();

			// Design mode skips repainting and priority changes even if the tick still arrives.
			if (FBConnector != null && !FBConnector.DesignMode)
			{
			    // Passing true also invalidates child controls.
			    Invalidate(true);
			    SetPriorityToFBVisualPouts();
			}
		}

        /// <summary>
        /// Определяет состояние переключаетля мигания. Срабатывает 2 раза за секунду.
        /// </summary>
        [Browsable(false)]
        public bool IsLightBlink
        {
            // All controls read the shared timer, so they blink in step.
            get
            {
                return staticTimer.IsLightBlink;
            }
        }

        /// <summary>
        /// Уровень приоритета (частота опроса) при перерисовке контрола тега. Определяется частотой цикла объекта контроллера DefaultPriorityOfVisualControl
        /// 0 - опрашивать в порядке очереди
        /// 1 - опрашивать в постоянном режиме
        /// Только на время визуализации
        /// </summary>
        protected virtual int PriorityOfVisualPouts
        {
            // Derived controls may override this; the base value comes from the controller and
            // stays cached once a controller is found.
            get
            {
                if (!_defaultPriorityOfVisualControl.HasValue)
                {
                    var controller = Controller;
                    // With no controller, 0 is returned without caching, so a later call looks the
                    // controller up again.
                    if (controller == null) 
                        return 0;
                    else
                        _defaultPriorityOfVisualControl = controller.DefaultPriorityOfVisualControl;
                }
                return _defaultPriorityOfVisualControl.Value;
            }
        }

        /// <summary>
        /// Runs on every tick of a timer-redrawn control in runtime mode, asking the controller to
        /// poll the block's visual output pins at the given priority.
        /// </summary>
        private void SetPriorityToFBVisualPouts()
        {
            try
            {
                //Слежения нет
                if (PriorityOfVisualPouts == 0)
                    return;

                //К кому подключен контрол?
                if (FBConnector.DesignMode || FBConnector.Fb == null)
                    return;

                //Определяем объект контроллера
                INetController controller = CachedController;
                // CachedController holds whatever the first lookup found, including null, so a
                // control that found no controller keeps skipping this step.
                if (controller == null)
                    return;

                int fbid = FBConnector.Fb.TreeItemHlp.ID;
                int priority = PriorityOfVisualPouts;

                // The index counts every visible item, not only outputs, so it matches each pin's
                // position; for items Pin, Pout, Pout, indices 1 and 2 get the priority.
                int pinIdx = 0;
                foreach (ItemDef pin in FBConnector.Fb.VisualPins.Root.VisibleItems)
                {
                    // Если переменная является выходной для Virtual FB, то изменяем приоритет её опрашивания
                    if (((PinDef)pin).Type == PinType.Pout)
                    {
                        controller.SetPriorityToPin(new PinIDInItem(fbid, pinIdx, SelbeLiaLib.PinTypes.PT_POUT, ItemPinType.Visual), priority);
                    }
                    pinIdx++;
                }
            }
            catch (Exception exc)
            {
                // Errors are traced and swallowed so a failed priority update does not break the
                // timer tick.
                AlvaVio.Library.TimedTrace.WriteException(false, exc);
            }
        }

        /// <summary>
        /// Looked up once, on first use; later ticks reuse the result without walking the tree.
        /// </summary>
        private INetController CachedController
        {
            get
            {
                if (!_cachedControllerAssigned)
                {
                    _cachedControllerAssigned = true;
                    _cachedController = Controller;
                }
                return _cachedController;
            }
        }

        /// <summary>
        /// Returns null in design mode or without a bound block. Otherwise it walks up the tree to
        /// the parent of controller type and casts that object, which throws if it is not an
        /// INetController.
        /// </summary>
        private INetController Controller
        {
            get
            {
                if (FBConnector.DesignMode || FBConnector.Fb == null)
                    return null;

                ITreeItemHlp rti = FBConnector.Fb.TreeItemHlp.GetParent(SelbeLiaLib.EParentType.ptController);
                if (rti == null)
                    return null;

                return (INetController) ((ITreeObjectHlp)rti).FBObject;
            }
        }
    }
}
