/*
 * Sequential layout of the COM counted GUID array: an element count followed by a pointer to the
 * elements.
 */
using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.WinAPI
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CAUUID
    {
        [MarshalAs(UnmanagedType.U4)]
        public Int32 cElems;
        public IntPtr pElems;
    }
}
