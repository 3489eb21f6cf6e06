/*
 * Declares a dual COM interface for permissions keyed by a right name, a VARIANT parameter and a
 * post id, each with a uint permission value. Rights can be copied from one post to another,
 * deleted for a post, or restored to defaults for one entry or for all of them.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("5085A2F7-0D85-45F5-9F02-A410E5B06A8E"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPermissions
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        void RemoveAll();
        /// <summary>
        /// varParam crosses as a VARIANT, so any value the interop layer can wrap in one may be
        /// passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void AddPermission([In, MarshalAs(UnmanagedType.BStr)] string bstrRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In] int nPostID, [In] uint dwPermission);
        /// <summary>
        /// pbDefault is an int the native side treats as a Win32 BOOL, returned alongside the
        /// permission value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        void GetPermission([In, MarshalAs(UnmanagedType.BStr)] string bstrRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In] int nPostID, out uint pdwPermission, out int pbDefault);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void CopyRights([In] int lSourcePostID, [In] int lDestPostID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        void DeleteRights([In] int lPostID);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RestoreDefaultPermission([In, MarshalAs(UnmanagedType.BStr)] string bstrRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In] int nPostID);
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RestoreDefaults();
    }
}
