using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.WinAPI
{
#pragma warning disable 618
    /// <summary>
    /// COM IPersistStreamInit: the object saves itself to and loads itself from a stream.
    /// </summary>
    [ComImport]
    [Guid("7FD52380-4E07-101B-AE2D-08002B2EC713")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistStreamInit
    {
        void GetClassID(out Guid pClassID);

        /// <summary>
        /// S_OK (0) - changed since the last save, S_FALSE (1) - unchanged.
        /// </summary>
        [PreserveSig]
        int IsDirty();

        void Load([In, MarshalAs(UnmanagedType.Interface)] UCOMIStream pStm);

        void Save([In, MarshalAs(UnmanagedType.Interface)] UCOMIStream pStm, [In, MarshalAs(UnmanagedType.Bool)] bool fClearDirty);

        void GetSizeMax(out long pCbSize);

        void InitNew();
    }
#pragma warning restore 618
}
