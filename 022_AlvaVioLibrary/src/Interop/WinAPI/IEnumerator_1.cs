/*
 * Imports two standard COM enumerators: IEnumFORMATETC over data format descriptors and IEnumGUID
 * over GUIDs. Each offers Next, Skip, Reset and Clone.
 */
using System;
using System.Runtime.InteropServices;
using FORMATETC = System.Runtime.InteropServices.ComTypes.FORMATETC;

namespace AlvaVio.Library.Interop.WinAPI
{
    [ComImport]
    [Guid("00000103-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumFORMATETC
    {
        int Next([MarshalAs(UnmanagedType.U4)] int celt, out FORMATETC rgelt, [MarshalAs(UnmanagedType.LPArray)] out int[] pceltFetched);
        int Skip([MarshalAs(UnmanagedType.U4)] int celt);
        int Reset();
        int Clone([MarshalAs(UnmanagedType.LPArray)] out IEnumFORMATETC[] ppenum);
    }

    [ComImport]
    [Guid("0002E000-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumGUID
    {
        /// <summary>
        /// Only Next keeps PreserveSig, so an S_FALSE at the end of the sequence comes back as a
        /// value, while Skip, Reset and Clone throw on failure.
        /// </summary>
        [PreserveSig]
        int Next(
            [MarshalAs(UnmanagedType.U4)] int celt,
            out Guid rgelt,
            out uint pceltFetched);

        void Skip(
            [MarshalAs(UnmanagedType.U4)] int celt);

        void Reset();

        void Clone(
           [MarshalAs(UnmanagedType.Interface)]
            out IEnumGUID ppenum);
    }
}
