/*
 * Declares an IUnknown-based COM interface with one call that returns the ITaskDebuger for a given
 * ITreeObject, both marshaled as COM interface pointers.
 */
namespace SelbeLiaLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("2773F5C7-5756-4241-876C-2E9ADE1F4E06"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IDebugerManager
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITaskDebuger GetDebuger([In, MarshalAs(UnmanagedType.Interface)] ITreeObject pTreeObject);
    }
}
