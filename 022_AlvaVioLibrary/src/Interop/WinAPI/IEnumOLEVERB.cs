/*
 * COM IEnumOLEVERB enumerator import that gives a single OLEVERB out slot to each Next call and
 * also offers Skip, Reset and Clone.
 */
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.WinAPI
{
    [ComImport]
    [Guid("00000104-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumOLEVERB
    {
        int Next([MarshalAs(UnmanagedType.U4)] int celt, out OLEVERB rgelt, [MarshalAs(UnmanagedType.LPArray)] out int[] pceltFetched);

        int Skip([MarshalAs(UnmanagedType.U4)] int celt);
        void Reset();
        void Clone(out IEnumOLEVERB ppenum);
    }
}
