/*
 * Declares an IUnknown-based COM interface that returns its resources as one BSTR string and
 * accepts a resource manager object. Calls bind by vtable slot in declaration order, so reordering
 * members breaks them.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;

    [ComImport()]
    [Guid("41E93FCE-2F15-41B4-99BF-C2582C6B9627")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IResourceClient
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string EnumResources();

        /// <summary>
        /// The property is write-only, and the object crosses as a raw IUnknown pointer.
        /// </summary>
        [DispId(1610678273)]
        object ResourceManager
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.IUnknown)]
            set;
        }
    }
}
