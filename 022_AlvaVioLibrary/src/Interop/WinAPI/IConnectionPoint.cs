/*
 * COM IConnectionPoint import in which every method keeps PreserveSig, so callers must check each
 * returned HRESULT themselves.
 */
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.WinAPI
{
    [ComImport]
    [Guid("B196B286-BAB4-101A-B69C-00AA00341D07")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IConnectionPoint
    {
        [PreserveSig]
        int GetConnectionInterface(out System.Guid iid);

        [PreserveSig]
        int GetConnectionPointContainer(
           [MarshalAs(UnmanagedType.Interface)]ref IConnectionPointContainer pContainer);

        /// <summary>
        /// Advise registers a sink and writes its cookie; keep that value, because Unadvise needs
        /// the same cookie.
        /// </summary>
        [PreserveSig]
        int Advise(
           [MarshalAs(UnmanagedType.Interface)]object pUnkSink,
           ref int cookie);

        [PreserveSig]
        int Unadvise(int cookie);

        [PreserveSig]
        int EnumConnections(out object pEnum);
    }
}
