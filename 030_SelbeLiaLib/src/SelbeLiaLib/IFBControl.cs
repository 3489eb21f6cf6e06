/*
 * Passes a tree item, as a raw IUnknown reference, to a COM control through its one declared
 * method; a failing HRESULT becomes a COMException.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
    /// <summary>
    /// FB control
    /// </summary>
    [ComImport, Guid("4441F4A9-DA67-459B-A1A8-EC17BCBA419B"), TypeIdentifier]
    public interface IFBControl
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        void put_TreeItem([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkTreeItem);
    }
}
