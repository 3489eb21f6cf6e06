/*
 * Declares a single-method COM interface that turns a string id into an object, returned as raw
 * IUnknown so the caller must cast it to the type it needs.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("0F2CD138-9913-4ABB-977B-F67DC734BD62"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectFactoryService
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object CreateNetObject([In, MarshalAs(UnmanagedType.BStr)] string bstrId);
    }
}
