/*
 * Declares an IUnknown-based COM interface of DDE conversation callbacks keyed by the client
 * window handle, passed as an int OLE_HANDLE. Its calls cover initiating by topic name, advising
 * on an item with the current value returned as a BSTR, terminating, and acknowledging with 16-bit
 * flags.
 */
namespace SelbeLiaLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("5763D98B-3169-4BFF-8700-4E9035AC824E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IDDEExchangeServer
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool OnDDEInitiate([In, MarshalAs(UnmanagedType.BStr)] string bstrTopicName, [In, ComAliasName("stdole.OLE_HANDLE")] int wndClient);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool OnDDETerminate([In, ComAliasName("stdole.OLE_HANDLE")] int wndClient);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool OnDDEAdvise([In, ComAliasName("stdole.OLE_HANDLE")] int wndClient, [In, MarshalAs(UnmanagedType.BStr)] string bstrItem, [MarshalAs(UnmanagedType.BStr)] out string pbstrCurValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnDDEAck([In] ushort wFlags);
    }
}
