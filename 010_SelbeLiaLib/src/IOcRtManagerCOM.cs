/*
 * Declares a one-method COM interface returning a context object for an item and a 64-bit state id
 * as raw IUnknown; bUseCache crosses as a 4-byte Win32 BOOL.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("8BB679E2-127D-4096-929F-87D783262040"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IOcRtManagerCOM
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object GetStateContext([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem, [In] long lStateId, [In] bool bUseCache);
    }
}
