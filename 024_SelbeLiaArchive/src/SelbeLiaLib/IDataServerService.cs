/*
 * COM interop declaration of an IUnknown-based interface with one native method, which takes an
 * item as an IUnknown object and returns its archive item source as another.
 */
using System;
using SelbeLiaLib;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace SelbeLiaLib
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("159D6363-025A-43C0-B31E-5D3D73A82674")]
    [TypeIdentifier]
    public interface IDataServerService
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetArchiveItemSource([In][MarshalAs(UnmanagedType.IUnknown)] object pItem);
    }
}
