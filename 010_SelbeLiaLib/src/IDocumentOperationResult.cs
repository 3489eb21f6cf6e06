/*
 * Declares an IUnknown-based COM interface for tracking a document operation. Callers read
 * Completed or block in WaitForCompleted with an int timeout, read ErrorString, or call Terminate.
 */
namespace SelbeLiaLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("7B47EC8B-0325-4EAA-A692-00421AAB5AA1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IDocumentOperationResult
    {
        [DispId(0x60010000)]
        bool Completed { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x60010001)]
        string ErrorString { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Terminate();
        /// <summary>
        /// Returns a bool from the wait rather than raising on timeout.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool WaitForCompleted([In] int lTimeout);
    }
}
