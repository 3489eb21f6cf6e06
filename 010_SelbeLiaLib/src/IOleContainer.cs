/*
 * Mirrors the standard OLE container interface by its well-known IID, letting managed code
 * enumerate a native container's objects and lock the container.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using static AlvaVio.Library.Interop.COM;

    [Guid("0000011B-0000-0000-C000-000000000046"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleContainer : IParseDisplayName
    {
        /// <summary>
        /// Redeclared here because COM interop does not carry inherited members into a derived
        /// interface's vtable; it must stay first to fill the base interface's slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ParseDisplayName([In, MarshalAs(UnmanagedType.Interface)] IBindCtx pbc, [In, MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, out uint pchEaten, [MarshalAs(UnmanagedType.Interface)] out IMoniker ppmkOut);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EnumObjects([In] uint grfFlags, [MarshalAs(UnmanagedType.Interface)] out IEnumUnknown ppenum);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LockContainer([In] int fLock);
    }
}
