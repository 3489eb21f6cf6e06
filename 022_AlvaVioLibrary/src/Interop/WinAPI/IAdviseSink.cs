/*
 * Declares the COM IAdviseSink callback interface. It uses the ComTypes FORMATETC and STGMEDIUM
 * structs through aliases, so the names match the native signatures.
 */
using System;
using System.Runtime.InteropServices;
using FORMATETC = System.Runtime.InteropServices.ComTypes.FORMATETC;
using STGMEDIUM = System.Runtime.InteropServices.ComTypes.STGMEDIUM;

namespace AlvaVio.Library.Interop.WinAPI
{
    [ComImport]
    [Guid("0000010F-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAdviseSink
    {
        /// <summary>
        /// These sink methods return void natively, and PreserveSig stops the marshaler from
        /// expecting an HRESULT.
        /// </summary>
        [PreserveSig]
        void OnDataChange(FORMATETC pFormatetc, STGMEDIUM pStgmed);

        [PreserveSig]
        void OnViewChange([MarshalAs(UnmanagedType.U4)] int dwAspect, int lindex);

        [PreserveSig]
        void OnRename([MarshalAs(UnmanagedType.Interface)] object pmk);

        [PreserveSig]
        void OnSave();
        [PreserveSig]
        void OnClose();
    }
}
