/*
 * Declares an IUnknown COM interface with two calls, each of which carries a batch of EventID
 * records.
 */
using System;
using System.Runtime.InteropServices;


#region Disable StyleChecker for this file
// ReSharper disable InconsistentNaming
#endregion


namespace SelbeLia.Interfaces
{
    #region "BB7C7F80-414E-11d4-AC35-F49AAF7A5F10"
    [ComImport, Guid("BB7C7F80-414E-11d4-AC35-F49AAF7A5F10"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _IArchiveChangeEvents
    {
        /// <summary>
        /// SizeParamIndex = 0 takes the array length from the ushort dwCount, so one call carries
        /// at most 65535 ids.
        /// </summary>
        void OnRecordsChange(ushort dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] EventID[] peventIDs);

        void OnRecordsAdd(ushort dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] EventID[] peventIDs);

    }
    #endregion

}
