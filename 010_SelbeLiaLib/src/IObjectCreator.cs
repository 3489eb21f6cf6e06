/*
 * Declares an IUnknown-only COM interface for creating objects by class and interface GUID, bound
 * through the vtable, so its two members must stay in this order.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("932A5F2B-F3D5-4DE0-A83C-1E88D30EA317"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectCreator
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CreateInstance([In] ref Guid rclsid, [In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);
        /// <summary>
        /// The GUIDs are passed by ref so they marshal as pointers, and bTraceErrors is an int that
        /// the native side reads as a Win32 BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CoCreateInstance([In] ref Guid rclsid, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [In] uint dwClsContext, [In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv, [In] int bTraceErrors);
    }
}
