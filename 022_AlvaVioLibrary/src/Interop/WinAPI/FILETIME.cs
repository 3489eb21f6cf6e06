using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.WinAPI
{
    /// <summary>
    /// Win32 FILETIME: 100-nanosecond ticks since 1601-01-01 UTC in two 32-bit halves.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct FILETIME
    {
        public const int StructSize = 8;

        public uint dwLowDateTime;
        public uint dwHighDateTime;

        public FILETIME(long fileTime)
        {
            dwLowDateTime = (uint) fileTime;
            dwHighDateTime = (uint) (fileTime >> 32);
        }

        public long ToInt64()
        {
            return ((long) dwHighDateTime << 32) | dwLowDateTime;
        }
    }

    /// <summary>
    /// Win32 RECT as COM interfaces pass it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COMRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
