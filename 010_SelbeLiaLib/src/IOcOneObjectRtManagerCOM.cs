/*
 * Declares a one-method COM interface that maps an archive id and a state id to a single int; C#
 * long is 64 bits, so the native state id must be 64 bits too.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("36210B8C-1310-47A6-BD90-66BC51BE1C9A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IOcOneObjectRtManagerCOM
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetPinArchiveCombineId([In] int archiveId, [In] long lStateId);
    }
}
