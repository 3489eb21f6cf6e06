using System;
using System.Runtime.InteropServices;

namespace OpcRcw.Hda
{
    /// <summary>
    /// OPC HDA COM interfaces that the data archive serves (ComToNetDataArchive), declared as it
    /// implements them; the structures and enums they carry stand in SelbeLiaLib.
    /// </summary>
    [ComImport]
    [Guid("1F1217B1-DEE0-11d2-A5E5-000086339399")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOPCHDA_Browser
    {
    }

    [ComImport]
    [Guid("1F1217B0-DEE0-11d2-A5E5-000086339399")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOPCHDA_Server
    {
        void GetItemAttributes(out int pdwCount, out IntPtr ppdwAttrID, out IntPtr ppszAttrName,
            out IntPtr ppszAttrDesc, out IntPtr ppvtAttrDataType);

        void GetAggregates(out int pdwCount, out IntPtr ppdwAggrID, out IntPtr ppszAggrName, out IntPtr ppszAggrDesc);

        void GetHistorianStatus(out OPCHDA_SERVERSTATUS pwStatus, out IntPtr pftCurrentTime, out IntPtr pftStartTime,
            out short pwMajorVersion, out short pwMinorVersion, out short pwBuildNumber, out int pdwMaxReturnValues,
            [MarshalAs(UnmanagedType.LPWStr)] out string ppszStatusString,
            [MarshalAs(UnmanagedType.LPWStr)] out string ppszVendorInfo);

        void GetItemHandles(int dwCount,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] pszItemID,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] phClient,
            out IntPtr pphServer, out IntPtr ppErrors);

        void ReleaseItemHandles(int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] phServer,
            out IntPtr ppErrors);

        void ValidateItemIDs(int dwCount,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] pszItemID,
            out IntPtr ppErrors);

        void CreateBrowse(int dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] pdwAttrID,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] OPCHDA_OPERATORCODES[] pOperator,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 0)] object[] vFilter,
            out IOPCHDA_Browser pphBrowser, out IntPtr ppErrors);
    }

    [ComImport]
    [Guid("1F1217B2-DEE0-11d2-A5E5-000086339399")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOPCHDA_SyncRead
    {
        void ReadRaw(ref OPCHDA_TIME htStartTime, ref OPCHDA_TIME htEndTime, int dwNumValues, int bBounds,
            int dwNumItems, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] int[] phServer,
            out IntPtr ppItemValues, out IntPtr ppErrors);

        void ReadProcessed(ref OPCHDA_TIME htStartTime, ref OPCHDA_TIME htEndTime, OPCHDA_FILETIME ftResampleInterval,
            int dwNumItems, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] int[] phServer,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] int[] haAggregate,
            out IntPtr ppItemValues, out IntPtr ppErrors);

        void ReadAtTime(int dwNumTimeStamps,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] OPCHDA_FILETIME[] ftTimeStamps,
            int dwNumItems, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] int[] phServer,
            out IntPtr ppItemValues, out IntPtr ppErrors);

        void ReadModified(ref OPCHDA_TIME htStartTime, ref OPCHDA_TIME htEndTime, int dwNumValues, int dwNumItems,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] int[] phServer,
            out IntPtr ppItemValues, out IntPtr ppErrors);

        void ReadAttribute(ref OPCHDA_TIME htStartTime, ref OPCHDA_TIME htEndTime, int hServer, int dwNumAttributes,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] int[] pdwAttributeIDs,
            out IntPtr ppAttributeValues, out IntPtr ppErrors);
    }

    [ComImport]
    [Guid("1F1217B3-DEE0-11d2-A5E5-000086339399")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOPCHDA_SyncUpdate
    {
        void QueryCapabilities(out OPCHDA_UPDATECAPABILITIES pCapabilities);

        void Insert(int dwNumItems, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] phServer,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] OPCHDA_FILETIME[] ftTimeStamps,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 0)] object[] vDataValues,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] pdwQualities, out IntPtr ppErrors);

        void Replace(int dwNumItems, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] phServer,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] OPCHDA_FILETIME[] ftTimeStamps,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 0)] object[] vDataValues,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] pdwQualities, out IntPtr ppErrors);

        void InsertReplace(int dwNumItems, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] phServer,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] OPCHDA_FILETIME[] ftTimeStamps,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 0)] object[] vDataValues,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] pdwQualities, out IntPtr ppErrors);

        void DeleteRaw(ref OPCHDA_TIME htStartTime, ref OPCHDA_TIME htEndTime, int dwNumItems,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] int[] phServer, out IntPtr ppErrors);

        void DeleteAtTime(int dwNumItems, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] phServer,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] OPCHDA_FILETIME[] ftTimeStamps, out IntPtr ppErrors);
    }
}
