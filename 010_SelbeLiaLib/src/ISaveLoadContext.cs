/*
 * Declares an IUnknown-based COM interface that stores, resolves and redirects integer IDs for a
 * save/load context. Entries are addressed by a Guid namespace, a uint key and, in most calls, an
 * int ID. Values and data travel as VARIANTs and are converted to and from object. Members bind by
 * vtable slot in declaration order, and failing HRESULTs surface as exceptions.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComConversionLoss()]
    [Guid("11AAFFEC-B9C0-4DFE-AE07-9082E59F3031")]
    [ComImport()]
    public interface ISaveLoadContext
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddIntegerID([In] Guid guidNamespace, [In, MarshalAs(UnmanagedType.U4)] uint dwKey, [In, MarshalAs(UnmanagedType.I4)] int lID, [In, MarshalAs(UnmanagedType.Struct)] object varValue, [In, MarshalAs(UnmanagedType.Struct)] object varData);

        /// <summary>
        /// The resolved ID comes back in plNewID.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ResolveIntegerID([In] Guid guidNamespace, [In, MarshalAs(UnmanagedType.U4)] uint dwKey, [In, MarshalAs(UnmanagedType.I4)] int lID, [MarshalAs(UnmanagedType.I4)] out int plNewID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReInit();

        /// <summary>
        /// The method returns nothing, so its only signal to the caller is whether it throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LinkExists([In] Guid guidNamespace, [In, MarshalAs(UnmanagedType.U4)] uint dwKey, [In, MarshalAs(UnmanagedType.I4)] int lID);

        /// <summary>
        /// The count arrives in pdwCount, while the ID and value arrays cross as raw IntPtr values
        /// that the caller must handle as unmanaged memory.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetIntegerLinks([In] Guid guidNamespace, [In, MarshalAs(UnmanagedType.U4)] uint dwKey, [MarshalAs(UnmanagedType.U4)] out uint pdwCount, [Out] IntPtr ppnIDs, [Out] IntPtr ppvarValues);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RedirectIntegerLink([In] Guid guidNamespace, [In, MarshalAs(UnmanagedType.U4)] uint dwKey, [In, MarshalAs(UnmanagedType.I4)] int lID, [In, MarshalAs(UnmanagedType.I4)] int lNewID);

        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetData([In] Guid guidNamespace, [In, MarshalAs(UnmanagedType.U4)] uint dwKey, [In, MarshalAs(UnmanagedType.I4)] int lID);
    }
}
