using System;
using System.Runtime.InteropServices;

namespace OpcRcw.Hda
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct OPCHDA_FILETIME
    {
        /// <summary>
        /// These signed halves carry the same bits as _FILETIME. When combining, widen through
        /// uint, because a low half above int.MaxValue reads as negative and a direct cast to long
        /// would sign-extend it.
        /// </summary>
        public int dwLowDateTime;

        public int dwHighDateTime;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct OPCHDA_ITEM
    {
        public int hClient;

        public int haAggregate;

        /// <summary>
        /// dwCount is the element count of all three native arrays below: timestamps, qualities and
        /// values.
        /// </summary>
        public int dwCount;

        public IntPtr pftTimeStamps;

        public IntPtr pdwQualities;

        public IntPtr pvDataValues;
    }
    public enum OPCHDA_OPERATORCODES
    {
        /// <summary>
        /// Codes start at 1, and the rest follow implicitly as 2 through 6.
        /// </summary>
        OPCHDA_EQUAL = 1,
        OPCHDA_LESS,
        OPCHDA_LESSEQUAL,
        OPCHDA_GREATER,
        OPCHDA_GREATEREQUAL,
        OPCHDA_NOTEQUAL
    }
    public enum OPCHDA_SERVERSTATUS
    {
        /// <summary>
        /// 0 is not a defined status.
        /// </summary>
        OPCHDA_UP = 1,
        OPCHDA_DOWN,
        OPCHDA_INDETERMINATE
    }
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct OPCHDA_TIME
    {
        public int bString;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string szTime;

        public OPCHDA_FILETIME ftTime;
    }
    public enum OPCHDA_UPDATECAPABILITIES
    {
        /// <summary>
        /// Each member is a distinct bit (REPLACECAP is implicitly 2), so capabilities combine with
        /// bitwise OR.
        /// </summary>
        OPCHDA_INSERTCAP = 1,
        OPCHDA_REPLACECAP,
        OPCHDA_INSERTREPLACECAP = 4,
        OPCHDA_DELETERAWCAP = 8,
        OPCHDA_DELETEATTIMECAP = 16
    }
}
