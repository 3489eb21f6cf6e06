using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.StdComponentCategoriesMgr
{
    /// <summary>
    /// COM CATEGORYINFO: category id, locale and description (up to 127 characters).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CATEGORYINFO
    {
        public Guid catid;
        public uint lcid;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szDescription;
    }
}
