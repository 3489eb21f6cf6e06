/*
 * COM import of the standard IEnumVARIANT enumerator, bound by its interface GUID and derived from
 * IUnknown.
 */
using System;
using System.Runtime.InteropServices;


namespace AlvaVio.Library.Interop
{
    [ComImport]
    [Guid("00020404-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumVariant
    {
        /// <summary>
        /// PreserveSig keeps the raw HRESULT, so an S_FALSE result for a short batch stays visible
        /// to the caller.
        /// </summary>
        [PreserveSig]
        int Next(uint celt, IntPtr rgvar, out uint pceltFetched);
        void Skip(uint celt);
        void Reset();

        void Clone(out IEnumVariant ppenum);
    }
}
