using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.Win32
{
    /// <summary>
    /// Win32 RECT (координаты экрана или окна).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// Функции окон user32.dll (только Windows).
    /// </summary>
    public static class User32
    {
        [Flags]
        public enum WindowStyles : uint
        {
            WS_MAXIMIZEBOX = 0x00010000,
            WS_MINIMIZEBOX = 0x00020000,
            WS_SYSMENU = 0x00080000
        }

        [Flags]
        public enum WindowExStyles : uint
        {
            WS_EX_TRANSPARENT = 0x00000020,
            WS_EX_TOOLWINDOW = 0x00000080,
            WS_EX_APPWINDOW = 0x00040000
        }

        private const int GWL_STYLE = -16;
        private const int GWL_EXSTYLE = -20;
        private const int GWL_HWNDPARENT = -8;

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "InvalidateRect")]
        private static extern bool InvalidateRectPtr(IntPtr hWnd, IntPtr lpRect, bool bErase);

        [DllImport("user32.dll", EntryPoint = "InvalidateRect")]
        private static extern bool InvalidateRectRef(IntPtr hWnd, ref RECT lpRect, bool bErase);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLong32(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        private static IntPtr GetWindowLong(IntPtr hWnd, int index)
        {
            return IntPtr.Size == 8 ? GetWindowLongPtr64(hWnd, index) : new IntPtr(GetWindowLong32(hWnd, index));
        }

        private static void SetWindowLong(IntPtr hWnd, int index, IntPtr value)
        {
            if (IntPtr.Size == 8)
                SetWindowLongPtr64(hWnd, index, value);
            else
                SetWindowLong32(hWnd, index, value.ToInt32());
        }

        /// <summary>
        /// Перерисовать окно целиком (rect == null) или его часть.
        /// </summary>
        public static bool InvalidateRect(IntPtr hWnd, RECT? rect, bool erase)
        {
            if (rect == null)
                return InvalidateRectPtr(hWnd, IntPtr.Zero, erase);
            var value = rect.Value;
            return InvalidateRectRef(hWnd, ref value, erase);
        }

        public static void SetWindowStyle(IntPtr hWnd, WindowStyles style, bool on)
        {
            SetFlag(hWnd, GWL_STYLE, (long) style, on);
        }

        public static void SetWindowExStyle(IntPtr hWnd, WindowExStyles style, bool on)
        {
            SetFlag(hWnd, GWL_EXSTYLE, (long) style, on);
        }

        /// <summary>
        /// Делает owner владельцем окна (окно остается над ним и сворачивается вместе с ним).
        /// </summary>
        public static void SetWindowOwner(IntPtr hWnd, IntPtr owner)
        {
            SetWindowLong(hWnd, GWL_HWNDPARENT, owner);
        }

        private static void SetFlag(IntPtr hWnd, int index, long flag, bool on)
        {
            var value = GetWindowLong(hWnd, index).ToInt64();
            value = on ? value | flag : value & ~flag;
            SetWindowLong(hWnd, index, new IntPtr(value));
        }
    }
}
