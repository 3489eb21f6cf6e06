using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
    /// <summary>
    /// On an IUnknown-only interface, calls bind through the vtable in declaration order, so
    /// members must not be reordered or inserted.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("39735811-6D37-42DB-8EC5-651423A0E58D")]
    public interface IArchiveCommon
    {
        /// <summary>
        /// Read-write properties take two consecutive DispIds. That is why the ids step by 2 here
        /// (…272, …274, …276) and by 1 after the read-only ones (…278, …279, …280).
        /// </summary>
        [DispId(1610678272)]
        object ObjectItem { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IUnknown)] get; [param: In][param: MarshalAs(UnmanagedType.IUnknown)] [MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(1610678274)]
        double MaxSize { [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(1610678276)]
        double MaxTime { [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(1610678278)]
        double RealSize
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1610678279)]
        int RealTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1610678280)]
        int RuntimeMode
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void FlushArchive([In] int lItemID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ClearArchiveContent([In] uint dwFlags);
    }
}
