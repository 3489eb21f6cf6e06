/*
 * Declares an IUnknown-based COM interface that reports thread states as three uint values and
 * runs an EDebugManagerAction with one uint input, returning a uint.
 */
namespace SelbeLiaLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("B9107422-B9A3-43B8-B6A8-68837A3B9BF9"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IDebugManagerEx
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetThreadStates(out uint pdwStateFlags, out uint pdwErrorThread, out uint pdwHangupThreads);
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint DoAction([In] EDebugManagerAction action, [In] uint dwInParam);
    }
}
