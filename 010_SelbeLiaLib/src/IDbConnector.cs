/*
 * Declares an IUnknown-based COM interface exposing a read-only Connection as raw IUnknown, a bool
 * switch for archive export and a uint of export options. Each read-write property takes two
 * vtable slots, getter then setter.
 */
namespace SelbeLiaLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("ACD68B3A-8CBA-4B34-B9FB-1AFD59FED007"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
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
