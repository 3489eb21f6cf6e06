using System;

namespace AlvaVio.Library.Interop.Win32
{
    /// <summary>
    /// Plain struct with no explicit layout attribute, so the fields are kept in the declared
    /// order.
    /// </summary>
    public struct CWPSTRUCT
    {
        public IntPtr lParam;   // additional info about the message
        public IntPtr wParam;     // first message parameter
        public uint message;    // the message
        public IntPtr hwnd;    // window handle
    };
}
