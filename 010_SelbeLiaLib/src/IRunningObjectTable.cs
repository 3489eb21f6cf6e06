/*
 * Declares the managed view of the standard COM running object table. Objects are registered under
 * a moniker and can then be looked up, checked or timestamped by that moniker. Register hands back
 * a cookie in pdwRegister, and Revoke and NoteChangeTime take that cookie instead of the moniker.
 * Members bind by vtable slot in declaration order. Apart from IsRunning, a failing HRESULT from
 * any method is thrown as an exception.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Runtime.InteropServices.CustomMarshalers;

    [ComImport()]
    [Guid("00000010-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRunningObjectTable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Register([In, MarshalAs(UnmanagedType.U4)] uint grfFlags, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkObject, [In, MarshalAs(UnmanagedType.Interface)] IMoniker pmkObjectName, out uint pdwRegister);

        /// <summary>
        /// Revoke takes the cookie from Register. The next method keeps PreserveSig because
        /// otherwise the runtime would treat S_FALSE as success and discard it, leaving no way to
        /// tell a stopped object from a running one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Revoke([In, MarshalAs(UnmanagedType.U4)] uint dwRegister);

        /// <summary>
        /// The HRESULT comes back as it is: S_OK (0) when the object is running, S_FALSE (1) when
        /// it is not.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        int IsRunning([In, MarshalAs(UnmanagedType.Interface)] IMoniker pmkObjectName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetObject([In, MarshalAs(UnmanagedType.Interface)] IMoniker pmkObjectName, [MarshalAs(UnmanagedType.IUnknown)] out object ppunkObject);
        
        /// <summary>
        /// The FILETIME is passed by reference but marked In, so it is only read.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NoteChangeTime([In, MarshalAs(UnmanagedType.U4)] uint dwRegister, [In] ref _FILETIME pFileTime);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTimeOfLastChange([In, MarshalAs(UnmanagedType.Interface)] IMoniker pmkObjectName, out _FILETIME pFileTime);
        
        /// <summary>
        /// The returned enumerator walks the monikers of the registered objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnumRunning([MarshalAs(UnmanagedType.Interface)] out IEnumMoniker ppenumMoniker);
    }
}
