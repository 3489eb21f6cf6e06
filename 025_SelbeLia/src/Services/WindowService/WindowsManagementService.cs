/*
 * Tracks the application's registered windows, switches between design and runtime mode on host
 * events, and offers static helpers that place windows relative to the cursor, the main window, an
 * owner or a screen. Windows enter through OnLoad and leave through OnClosed. OnLoad rejects
 * windows that don't suit the current mode, closes a singleton's predecessor, and for
 * project-bound windows subscribes a closer whose undo action waits in _unbindFromProject.
 * OnClosing decides whether a close goes ahead, and ForceToClose overrides it during bulk closes.
 * Source IDs join document file, object state, frame and screen, so windows can be found per
 * screen or by prefix on all screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using Control = System.Windows.Forms.Control;
using Drawing = System.Drawing;
using AlvaVio.Library;
using AlvaVio.Library.Interop.WinAPI;
using AlvaVio.Library.Interop.Win32;
using SelbeLia.Hlp;
using SelbeLia.RT;
using SelbeLia.Common;
using SelbeLiaLib;

namespace SelbeLia.Services.WindowService
{
    public class WindowsManagementService
    {
        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT lpPoint);

        #region Events

        public event WindowHandler WindowOpened;
        public event WindowHandler WindowClosed;
        /// <summary>
        /// Read from the current computer's properties in ToRuntime and reset in ToDesign; while
        /// true, OnClosing refuses closes unless ForceToClose is set.
        /// </summary>
        private bool _keepInMemoryOnClose;

        #endregion

        #region Private

        /// <summary>
        /// Windows registered by OnLoad; mode switches and CloseAll* act on this list only, not on
        /// _internalWindows.
        /// </summary>
        private readonly List<IAbstractWindow> _windows;
        private readonly List<Window> _internalWindows;
        /// <summary>
        /// Maps a project-bound window to the action that removes its BeforeCloseProject handler;
        /// filled in OnLoad and consumed in OnClosed.
        /// </summary>
        private readonly Dictionary<IAbstractWindow, Action> _unbindFromProject;

        #endregion

        #region StructPOINT
        /// <summary>
        /// Sequential layout matches the Win32 POINT of two ints, which GetCursorPos fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
            /// <summary>
            /// Converts to the WPF Point, the unqualified Point here, whose coordinates are
            /// doubles.
            /// </summary>
            public static implicit operator Point(POINT point)
            {
                return new Point(point.X, point.Y);
            }
        }
        #endregion

        #region Public

        public WindowsManagementService(SelbeLiaHlp scadaHlp)
        {
            _windows = new List<IAbstractWindow>();
            _internalWindows = new List<Window>();
            _unbindFromProject = new Dictionary<IAbstractWindow, Action>();

            scadaHlp.PrepareRuntime += ToRuntime;
            scadaHlp.RollbackRuntime += ToDesign;
            scadaHlp.SelbeLiaDone += ScadaHlp_SelbeLiaDone;
        }

        /// <summary>
        /// Starts true; ToRuntime and ToDesign flip it, and OnLoad checks each new window against
        /// it.
        /// </summary>
        public bool Design { get; private set; } = true;

        /// <summary>
        /// When true, OnClosing always allows the close; CloseAllSafe and CloseAllUnsafe raise it
        /// only for their own duration.
        /// </summary>
        public bool ForceToClose { get; set; }

        public List<IAbstractWindow> Windows
        {
            // Returns a copy, so callers can iterate while closing windows remove themselves from
            // the live list.
            get { return new List<IAbstractWindow>(_windows); }
        }
        public List<Window> InternalWindows
        {
            get { return new List<Window>(_internalWindows); }
        }
        #endregion

        #region GetSourceId

        /// <summary>
        /// With DocFile "a.doc", ObjectStateID 3, FrameID "F" and ScreenID "S" the result is
        /// "a.doc_3_F_S"; with state 0 and empty IDs it is "a.doc___"; with null mnemoInfo it is
        /// DocFile alone.
        /// </summary>
        public static string GetSourceID(IAttributeHlp attribute, IMnemoInfoHlp mnemoInfo)
        {
            var res = attribute.DocFile;
            if (mnemoInfo == null)
                return res;

            res += "_";
            var objState = mnemoInfo.ObjectStateID;

            if (objState > 0)
                res += objState.ToString();

            res += "_";
            var frameId = mnemoInfo.FrameID;

            if (!string.IsNullOrEmpty(frameId))
                res += frameId;

            res += "_";
            var screenId = mnemoInfo.ScreenID;

            if (!string.IsNullOrEmpty(screenId))
                res += screenId;

            return res;
        }

        /// <summary>
        /// Stops after the underscore before the screen part, so "a.doc_3_F_" is a prefix of the
        /// GetSourceID result for every screen, which is what FindOnAllScreens and
        /// CloseSafeOnAllScreens test with StartsWith.
        /// </summary>
        public static string GetSourceIdWithoutScreen(IAttributeHlp attribute, IMnemoInfoHlp mnemoInfo)
        {
            var res = attribute.DocFile;
            if (mnemoInfo == null)
                return res;

            res += "_";
            var objState = mnemoInfo.ObjectStateID;

            if (objState > 0)
                res += objState.ToString();

            res += "_";
            var frameId = mnemoInfo.FrameID;

            if (!string.IsNullOrEmpty(frameId))
                res += frameId;

            res += "_";

            return res;
        }
        #endregion

        #region Position to Screen

        private static Point GetCursorPosition()
        {
            POINT mousePos;
            GetCursorPos(out mousePos);
            return mousePos;
        }

        public static void NearCursor(Window window)
        {
            // Manual startup location is needed, or WPF would place the window itself and ignore
            // Left and Top.
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            var position = GetCursorPosition();
            window.Left = position.X;
            window.Top = position.Y;
        }

        /// <summary>
        /// On the primary screen the form is centred on the main window; Math.Max keeps it from
        /// sticking out left or above. Example: main window from 100 to 900 and form width 1000
        /// give 100 + (800 - 1000) / 2 = 0, raised to 100. It falls back to centring on the screen
        /// under the mouse when that screen isn't primary, GetWindowRect fails or the point lies
        /// off the screen.
        /// </summary>
        public static Drawing.Point GetCenterToCurrentScreen(System.Windows.Forms.Form window)
        {
            var width = window.Width;
            var height = window.Height;
            var currentScreen = Screen.FromPoint(System.Windows.Forms.Control.MousePosition);

            if (currentScreen.Primary)
            {
                var rect = new RECT();
                if (User32.GetWindowRect(SelbeLiaHlp.Instance.MainWindowHandle, ref rect))
                {
                    var windowRect = new Drawing.Point(Math.Max(rect.left, rect.left + (rect.right - rect.left - width) / 2), Math.Max(rect.top, rect.top + (rect.bottom - rect.top - height) / 2));
                    if (currentScreen.Bounds.Contains(windowRect))
                    {
                        return windowRect;
                    }
                }
            }
            return GetCenterToScreen(new Drawing.Rectangle(0, 0, width, height), currentScreen.Bounds);
        }

        public static void CenterToMainWindow(Window window)
            => CenterToMainWindow(window, (int)window.Width, (int)window.Height);

        /// <summary>
        /// Uses the same placement rule as GetCenterToCurrentScreen and also makes the main window
        /// the owner; any exception is traced and the window keeps its position.
        /// </summary>
        public static void CenterToMainWindow(Window window, int width, int height)
        {
            try
            {
                Drawing.Point windowRect;
                var currentScreen = Screen.FromPoint(Control.MousePosition);

                if (currentScreen.Primary)
                {
                    var rect = new RECT();

                    if (User32.GetWindowRect(SelbeLiaHlp.Instance.MainWindowHandle, ref rect))
                    {
                        windowRect = new Drawing.Point(Math.Max(rect.left, rect.left + (rect.right - rect.left - width) / 2), Math.Max(rect.top, rect.top + (rect.bottom - rect.top - height) / 2));

                        if (!currentScreen.Bounds.Contains(windowRect))
                        {
                            windowRect = GetCenterToScreen(new Drawing.Rectangle(0, 0, width, height), currentScreen.Bounds);
                        }
                    }
                    else
                    {
                        windowRect = GetCenterToScreen(new Drawing.Rectangle(0, 0, width, height), currentScreen.Bounds);
                    }
                }
                else
                {
                    windowRect = GetCenterToScreen(new Drawing.Rectangle(0, 0, width, height), currentScreen.Bounds);
                }

                // WindowInteropHelper is needed because the owner is a raw window handle, not a
                // WPF Window.
                new WindowInteropHelper(window).Owner = SelbeLiaHlp.Instance.MainWindowHandle;
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = windowRect.X;
                window.Top = windowRect.Y;
            }
            catch(Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }
        public static void CenterToOwner(Window window, IntPtr owner)
        {
            CenterToOwner(window, owner, (int)window.Width, (int)window.Height);
        }

        /// <summary>
        /// If the owner's rectangle can't be read the window is left untouched; unlike
        /// CenterToMainWindow, no screen-bounds check is made and no owner is set.
        /// </summary>
        public static void CenterToOwner(Window window, IntPtr owner, int width, int height)
        {
            var rect = new RECT();
            var res = User32.GetWindowRect(owner, ref rect);
            if (!res)
            {
                return;
            }

            var location = new Drawing.Point(Math.Max(rect.left, rect.left + (rect.right - rect.left - width) / 2), Math.Max(rect.top, rect.top + (rect.bottom - rect.top - height) / 2));
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = location.X;
            window.Top = location.Y;
        }

        /// <summary>
        /// Custom position with the mouse flag places the window at the cursor plus
        /// PositionLeft/PositionTop; custom without it scales those values from the old to the new
        /// screen, and both scale the size. Centre position centres on the new screen; any other
        /// type keeps the location if it lies on the new screen or moves it to that screen's
        /// top-left. Both of these clip the size.
        /// </summary>
        public static Drawing.Rectangle UpdateBoundsToScreen(IMnemoInfoHlp info, Drawing.Rectangle bounds, Drawing.Rectangle oldScreenBounds, Drawing.Rectangle newScreenBounds)
        {
            switch (info.PositionType)
            {
                case EPositionType.ptCustomPosition:
                    if (info.IsMousePosition)
                    {
                        var point = System.Windows.Forms.Control.MousePosition;
                        bounds.Location = new Drawing.Point(point.X + info.PositionLeft, point.Y + info.PositionTop);
                    }
                    else
                    {
                        bounds.Location = GetScalePointOnScreen(new Drawing.Point(info.PositionLeft, info.PositionTop), oldScreenBounds, newScreenBounds);
                    }

                    bounds.Size = GetScaleSizeToScreen(bounds, oldScreenBounds, newScreenBounds);
                    break;
                case EPositionType.ptCenterPosition:
                    bounds.Location = GetCenterToScreen(bounds, newScreenBounds);
                    bounds.Size = GetSizeToScreen(bounds, newScreenBounds);
                    break;
                default:
                    bounds.Location = GetPointOnScreen(bounds.Location, newScreenBounds);
                    bounds.Size = GetSizeToScreen(bounds, newScreenBounds);
                    break;
            }
            return bounds;
        }

        public static Drawing.Point GetPointOnScreen(Drawing.Point point, Drawing.Rectangle screenBounds)
        {
            return !screenBounds.Contains(point) ? screenBounds.Location : point;
        }

        /// <summary>
        /// Example: offset (200, 100), old screen 1920x1080, new 1280x720 at X 1920 gives X 1920 +
        /// 133 and Y 0 + 67, since Convert.ToInt32 rounds to nearest. A zero old width or height
        /// makes the ratio infinite or NaN, and Convert.ToInt32 then throws OverflowException.
        /// </summary>
        public static Drawing.Point GetScalePointOnScreen(Drawing.Point offset, Drawing.Rectangle oldScreenBounds, Drawing.Rectangle newScreenBounds)
        {
            var newPoint = new Drawing.Point
            (
                newScreenBounds.X + Convert.ToInt32(offset.X * ((double)newScreenBounds.Width / oldScreenBounds.Width)),
                newScreenBounds.Y + Convert.ToInt32(offset.Y * ((double)newScreenBounds.Height / oldScreenBounds.Height))
            );

            // Points before the origin are pulled to it and points past Right or Bottom are put 10
            // pixels inside; a point exactly on the edge stays.
            if (newPoint.X < newScreenBounds.X)
                newPoint.X = newScreenBounds.X;
            else if (newPoint.X > newScreenBounds.Right)
                newPoint.X = newScreenBounds.Right - 10;

            if (newPoint.Y < newScreenBounds.Y)
                newPoint.Y = newScreenBounds.Y;
            else if (newPoint.Y > newScreenBounds.Bottom)
                newPoint.Y = newScreenBounds.Bottom - 10;

            return newPoint;
        }

        /// <summary>
        /// Math.Max keeps the top-left on screen when the window is larger: screen X 0 and width
        /// 1920 with a window 2000 wide give -40, raised to 0.
        /// </summary>
        public static Drawing.Point GetCenterToScreen(Drawing.Rectangle bounds, Drawing.Rectangle screenBounds)
        {
            return new Drawing.Point
            (
                Math.Max(screenBounds.X, screenBounds.X + (screenBounds.Width - bounds.Width) / 2),
                Math.Max(screenBounds.Y, screenBounds.Y + (screenBounds.Height - bounds.Height) / 2)
            );
        }

        /// <summary>
        /// Clips the size to end at the screen's right or bottom edge: Right 1920, X 1500 and width
        /// 600 give width 420. When the window starts past the edge the clipped size would be zero
        /// or less, so the original size is returned.
        /// </summary>
        public static Drawing.Size GetSizeToScreen(Drawing.Rectangle bounds, Drawing.Rectangle screenBounds)
        {
            var newSize = new Drawing.Size
            (
                bounds.Right <= screenBounds.Right ? bounds.Width : (screenBounds.Right - bounds.X),
                bounds.Bottom <= screenBounds.Bottom ? bounds.Height : (screenBounds.Bottom - bounds.Y)
            );

            return newSize.Width <= 0 || newSize.Height <= 0 ? bounds.Size : newSize;
        }

        /// <summary>
        /// Scales by the screen ratio, then clips against the new screen using the unchanged X and
        /// Y; a non-positive result falls back to the original size.
        /// </summary>
        public static Drawing.Size GetScaleSizeToScreen(Drawing.Rectangle bounds, Drawing.Rectangle oldScreenBounds, Drawing.Rectangle newScreenBounds)
        {
            var newRect = new Drawing.Rectangle
            (
                bounds.X,
                bounds.Y,
                Convert.ToInt32(bounds.Width * ((double)newScreenBounds.Width / oldScreenBounds.Width)),
                Convert.ToInt32(bounds.Height * ((double)newScreenBounds.Height / oldScreenBounds.Height))
            );

            if (newRect.Right > newScreenBounds.Right)
                newRect.Width = newScreenBounds.Right - newRect.X;

            if (newRect.Bottom > newScreenBounds.Bottom)
                newRect.Height = newScreenBounds.Bottom - newRect.Y;

            return newRect.Width <= 0 || newRect.Height <= 0 ? bounds.Size : newRect.Size;
        }

        #endregion

        #region InternalWindows

        public void AddInternalWindow(Window window)
        {
            _internalWindows.Add(window);
        }

        public void RemoveInternalWindow(Window window)
        {
            _internalWindows.Remove(window);
        }

        public void CloseAllInternalWindows()
        {
            if (_internalWindows.Count < 1)
                return;

            // Iterates the copy from InternalWindows, so the list may change while windows close;
            // Clear runs afterwards either way.
            foreach (var window in InternalWindows)
            {
                window.Close();
            }

            _internalWindows.Clear();
        }
        #endregion

        #region Windows

        public IAbstractWindow Find(string sourceID)
        {
            var temp = new List<IAbstractWindow>(_windows);
            // Exact match; returns the first registered window with that ID, or null.
            return temp.FirstOrDefault(w => w.SourceID == sourceID);
        }
        public IAbstractWindow FindOnAllScreens(string sourceID)
        {
            var temp = new List<IAbstractWindow>(_windows);
            // Prefix match; an empty sourceID matches any window whose ID isn't null.
            return temp.FirstOrDefault(w => w.SourceID != null && w.SourceID.StartsWith(sourceID));
        }

        public void CloseSafe(string sourceID)
        {
            // Works on a copy because a closing window may reach OnClosed and be removed from
            // _windows.
            var temp = new List<IAbstractWindow>(_windows);
            foreach (var window in temp)
            {
                if (window.SourceID == sourceID)
                    CloseWindowSafe(window);
            }
        }
        public void CloseSafeOnAllScreens(string sourceID)
        {
            var temp = new List<IAbstractWindow>(_windows);
            foreach (var window in temp)
            {
                if (window.SourceID != null && window.SourceID.StartsWith(sourceID))
                    CloseWindowSafe(window);
            }
        }
        public void CloseAllSafe()
        {
            // ForceToClose is reset afterwards only if this call raised it, so a true value set by
            // a caller survives.
            var oldStatus = ForceToClose;

            if (oldStatus == false)
                ForceToClose = true;

            var temp = new List<IAbstractWindow>(_windows);
            foreach (var window in temp)
            {
                CloseWindowSafe(window);
            }

            if (oldStatus == false)
                ForceToClose = false;
        }
        /// <summary>
        /// Calls Close directly on the calling thread rather than through Invoke, and doesn't catch
        /// exceptions.
        /// </summary>
        public void CloseAllUnsafe()
        {
            var oldStatus = ForceToClose;

            if (oldStatus == false)
                ForceToClose = true;

            var temp = new List<IAbstractWindow>(_windows);
            foreach (var window in temp)
            {
                window.Close();
            }

            if (oldStatus == false)
                ForceToClose = false;
        }

        public void CloseWindowSafe(IAbstractWindow window)
        {
            try
            {
                // Invoke runs Close through the window's Invoke; a failure is traced and
                // swallowed, so one window can't stop a bulk close.
                window.Invoke(new Action(window.Close));
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        public void OnLoad(IAbstractWindow newWindow)
        {
            // Runtime mode needs RuntimeWindow and design mode needs DesignWindow; otherwise
            // registration throws.
            if (newWindow.RuntimeWindow == false && Design == false)
                throw new Exception("!newWindow.RuntimeWindow && !Design || !newWindow.DesignWindow && Design");

            if (newWindow.DesignWindow == false && Design == true)
                throw new Exception("!newWindow.RuntimeWindow && !Design || !newWindow.DesignWindow && Design");

            // The new window isn't in _windows yet, so only earlier windows with the same ID are
            // closed.
            if (newWindow.SingletonWindow && newWindow.SourceID != null)
                CloseSafe(newWindow.SourceID);

            if ((newWindow.Options & WindowOptions.BindToCurrentProject) != 0)
            {
                // Unbound in OnClosed, so a closed window is neither kept nor closed again.
                var project = SelbeLiaHlp.Instance.CurrentProject;
                // The project is captured, so the unbind action removes the handler from this
                // project even if CurrentProject changes later.
                EventHandler closeWindow = (sender, args) => { CloseWindowSafe(newWindow); };
                project.BeforeCloseProject += closeWindow;
                _unbindFromProject[newWindow] = () => project.BeforeCloseProject -= closeWindow;
            }

            if (_windows.Contains(newWindow))
                throw new Exception("_windows.Contains(newWindow)");

            _windows.Add(newWindow);
        }

        /// <summary>
        /// Возвращает true - разрешение закрыть окно. false - отмена закрытия и окно будет в Всплывающие окна
        /// </summary>
        public bool OnClosing(IAbstractWindow window)
        {
            if (ForceToClose)
                return true;

            return _keepInMemoryOnClose == false;
        }

        public void OnClosed(IAbstractWindow window)
        {
            // Removal is by reference; an unregistered window is ignored. The map entry is removed
            // before the unbind action runs.
            _windows.Remove(window);
            if (_unbindFromProject.TryGetValue(window, out var unbind))
            {
                _unbindFromProject.Remove(window);
                unbind();
            }
        }

        public void FireWindowOpened(IAttributeHlp attribute, IMnemoInfoHlp info)
        {
            if (WindowOpened != null)
                WindowOpened(attribute, info);
        }

        public void FireWindowClosed(IAttributeHlp attribute, IMnemoInfoHlp info)
        {
            if (WindowClosed != null)
                WindowClosed(attribute, info);
        }

        #endregion

        #region Private

        private void ToDesign(SelbeLiaHlp sender, IProjectHlp project, ERollbackRuntimeState state)
        {
            // Acts only on rrsStopRuntime. Clearing _keepInMemoryOnClose and forcing the close let
            // every runtime window close.
            if (state != ERollbackRuntimeState.rrsStopRuntime)
                return;
            Design = true;
            _keepInMemoryOnClose = false;

            CloseAllSafe();

            RTManager.Instance.OperatorChanged -= Instance_OperatorChanged;
            // Restores the minimize box that runtime mode may have disabled.
            User32.SetWindowStyle(SelbeLiaHlp.Instance.MainWindowHandle, User32.WindowStyles.WS_MINIMIZEBOX, true);
        }

        private void ToRuntime(SelbeLiaHlp sender, IProjectHlp project, EPrepareRuntimeState state)
        {
            // Acts only once documents are prepared; Design is set false before closing so design
            // windows are closed under runtime rules.
            if (state != EPrepareRuntimeState.prsAfterPrepareDocuments)
                return;

            Design = false;

            CloseAllUnsafe();

            // Outside debug, the minimize box follows the operator's permission and is re-checked
            // on every operator change.
            if (!RTManager.Instance.Project.InDebug)
            {
                ApplyMinimizePermission();
                RTManager.Instance.OperatorChanged += Instance_OperatorChanged;
            }

            var computer = project.CurrentComputer;
            // Without a current computer, _keepInMemoryOnClose keeps its previous value, false
            // after ToDesign or at start.
            if (computer != null)
            {
                _keepInMemoryOnClose = computer.Properties.GetBoolProperty(CatID.Mnemo,
                    13, true, false);
            }
        }

        /// <summary>
        /// Static, so the += in ToRuntime and the -= in ToDesign refer to the same delegate.
        /// </summary>
        private static void Instance_OperatorChanged(object sender, EventArgs e)
        {
            ApplyMinimizePermission();
        }

        private void ScadaHlp_SelbeLiaDone(object sender, EventArgs e)
        {
            CloseAllSafe();
        }

        private static void ApplyMinimizePermission()
        {
            var enableMinimizeButton = RTManager.Instance.Project.RTPermissions.TestPermission(Rights.Project.Minimize, null);
            User32.SetWindowStyle(SelbeLiaHlp.Instance.MainWindowHandle, User32.WindowStyles.WS_MINIMIZEBOX, enableMinimizeButton);
        }
        #endregion
    }
}
