/*
 * Declares an IUnknown-based COM interface with one call that maps an item object to its archive
 * item source, both passed as raw IUnknown, so callers cast the result themselves.
 */
namespace SelbeLiaLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("159D6363-025A-43C0-B31E-5D3D73A82674"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IDataServerService
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetArchiveItemSource([In, MarshalAs(UnmanagedType.IUnknown)] object pItem);
    }
}
