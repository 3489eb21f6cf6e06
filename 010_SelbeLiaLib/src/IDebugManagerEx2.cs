/*
 * Declares an IUnknown-based COM interface with a read-only Version, a call that registers a
 * thread by ID with a name and flags, and a read-write InstanceNumber.
 */
namespace SelbeLiaLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("C124D4F3-F503-4B9E-8F28-7EBED26813AA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IDebugManagerEx2
    {
        [DispId(0x60010000)]
        int Version { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RegisterThread([In] uint dwThreadID, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] uint dwFlags);

        /// <summary>
        /// Its getter and setter occupy consecutive vtable slots after RegisterThread.
        /// </summary>
        [DispId(0x60010002)]
        int InstanceNumber { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
    }
}
