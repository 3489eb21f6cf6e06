/*
 * Declares managed views of native COM data and two COM classes so the runtime can marshal calls
 * into native components. The structs fix field order and packing to match the native layout, with
 * strings carried as BSTRs and object fields as VARIANTs. Each class carries ComImport and a Guid,
 * so the runtime obtains an instance from COM by that class id, and every extern InternalCall
 * method runs in the COM object rather than in a managed body.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sequential layout keeps the declared order, so reordering these fields would shift every
    /// native offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct OpcDaItemDef
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrAccessPath;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrItemID;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrName;
    }

    /// <summary>
    /// Pack=8 lets the VARIANT after the 4-byte int align to 8 bytes, which leaves padding between
    /// them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=8)]
    public struct PROXY_ITEM_DATA
    {
        public int lClientID;
        /// <summary>
        /// The managed type seen here depends on the VARIANT's runtime type, so callers must check
        /// it before casting.
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public object varValue;
        public _FILETIME ftTimeStamp;
        public uint dwQuality;
    }

    [TypeLibType((short) 2), ClassInterface((short) 0), ComImport, Guid("CED4B703-E707-11D2-A03A-9F881C28493E")]
    public class PaletteSinkClass : _IObjPaletteEvents, PaletteSink
    {
        /// <summary>
        /// DispIds identify members for late-bound callers, and declaration order here does not
        /// follow them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern void SelectObject([In, MarshalAs(UnmanagedType.BStr)] string bstrObject);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern void DisplayHelp([In, MarshalAs(UnmanagedType.BStr)] string bstrHelpFile);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern void UnselectObject();
    }

    [TypeLibType((short) 2), ClassInterface((short) 0), ComImport, Guid("9D76E918-ECD6-4146-A1EA-65AA26459D30")]
    public class PermissionsObjectClass : IPermissions, PermissionsObject
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern void DeleteRights([In] int lPostID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern void CopyRights([In] int lSourcePostID, [In] int lDestPostID);
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RemoveAll();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        public virtual extern void RestoreDefaultPermission([In, MarshalAs(UnmanagedType.BStr)] string bstrRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In] int nPostID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern void AddPermission([In, MarshalAs(UnmanagedType.BStr)] string bstrRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In] int nPostID, [In] uint dwPermission);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        public virtual extern void RestoreDefaults();
        /// <summary>
        /// Both results come back through out parameters, and a failing HRESULT surfaces as an
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern void GetPermission([In, MarshalAs(UnmanagedType.BStr)] string bstrRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In] int nPostID, out uint pdwPermission, out int pbDefault);
    }
}
