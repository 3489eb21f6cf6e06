/*
 * Declares an IUnknown-based COM interface whose single call returns, all through out parameters,
 * a logical name, a logged-in flag as an int, host name and address as BSTRs, and a 16-bit user
 * mode.
 */
namespace SelbeLiaLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("AAAAAAAA-138E-11D2-8A04-5CAE03C10000"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IDebugInfo
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDebugInfo([MarshalAs(UnmanagedType.BStr)] out string pbstrLogicalName, out int pbLoggedIn, [MarshalAs(UnmanagedType.BStr)] out string bstrHostName, [MarshalAs(UnmanagedType.BStr)] out string bstrHostAddr, out short pnUserMode);
    }
}
