/*
 * COM IConnectionPointContainer import without PreserveSig, so a failing HRESULT becomes an
 * exception, and FindConnectionPoint throws for an unsupported interface.
 */
using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.WinAPI
{

    [ComImport]
    [Guid("B196B284-BAB4-101A-B69C-00AA00341D07")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IConnectionPointContainer
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        object EnumConnectionPoints();
        [return: MarshalAs(UnmanagedType.Interface)]
        IConnectionPoint FindConnectionPoint(ref Guid guid);
    }

}
