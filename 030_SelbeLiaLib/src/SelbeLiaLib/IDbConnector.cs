/*
 * Exposes a COM connector's underlying connection as a raw IUnknown reference, plus archive-export
 * settings. The interface is IUnknown-based, so calls go through vtable slots in declaration order
 * and the DispId values play no part in dispatch.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
    /// <summary>
    /// Database connector interface.
    /// </summary>
    [ComImport, Guid("ACD68B3A-8CBA-4B34-B9FB-1AFD59FED007"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IDbConnector
    {
        [DispId(0x60010000)]
        object Connection { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IUnknown)] get; }

        [DispId(0x60010001)]
        bool EnableArchiveExport { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        [DispId(0x60010003)]
        uint ExportOptions { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
    }
}
