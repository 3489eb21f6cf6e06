/*
 * Declares COM interop interfaces for native components: connecting pin attributes to local and
 * foreign sources, pin data and transfer control, session state persistence, controller
 * configuration, a timer object's properties and project document lookup. Each ComImport interface
 * binds to the native interface with its Guid. For the IUnknown-based ones the order of declared
 * members fixes which vtable slot each call reaches, so members must not be reordered, inserted or
 * removed. The two proxy manager interfaces share a Guid and describe the same calls with
 * different marshaling.
 */
using System;
using System.Runtime.InteropServices;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Input arrays use SizeParamIndex = 0, so the marshaler takes their length from dwCount; with
    /// dwCount 3, three entries of pnAttrIDs and three of pnTargetIDs are passed, and each array
    /// must hold at least that many.
    /// </summary>
    [ComImport]
    [Guid("34120DF2-C95F-459e-8AB9-93A050650DB5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMSProxyManagerInternal
    {
        /// <summary>
        /// The resulting TARGET_PIN_DEF entries come back as a managed array through ppTargetDefs.
        /// </summary>
        void ConnectToLocalSources(
            UInt32 dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]
            TARGET_PIN_ID[] pnTargetIDs,
            [MarshalAs(UnmanagedType.LPArray)]
            out TARGET_PIN_DEF[] ppTargetDefs);

        void DisconnectToLocalSources(UInt32 dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]
            TARGET_PIN_ID[] pnTargetIDs);

        /// <summary>
        /// Same shape as ConnectToLocalSources, but the targets are TARGET_PIN_ID_STATE values; it
        /// sits in its own slot after DisconnectToLocalSources.
        /// </summary>
        void ConnectToLocalSourcesState(
            uint dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]
            TARGET_PIN_ID_STATE[] pnTargetIDs,
            [MarshalAs(UnmanagedType.LPArray)]
            out TARGET_PIN_DEF[] ppTargetDefs);

        void DisconnectToLocalSourcesState(uint dwCount, 
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]
            TARGET_PIN_ID_STATE[] pnTargetIDs);

    }

    /// <summary>
    /// Same Guid as IMSProxyManagerInternal, but the arrays carry no size index and ppTargetDefs is
    /// a raw IntPtr, so the caller reads the native TARGET_PIN_DEF block itself; its member order
    /// must match so both declarations reach the same slots.
    /// </summary>
    [ComImport]
    [Guid("34120DF2-C95F-459e-8AB9-93A050650DB5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMSProxyManagerInternalCom
    {
        void ConnectToLocalSources(
            UInt32 dwCount,
            [MarshalAs(UnmanagedType.LPArray)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray)]
            TARGET_PIN_ID[] pnTargetIDs,
            out IntPtr ppTargetDefs);

        void DisconnectToLocalSources(UInt32 dwCount,
            [MarshalAs(UnmanagedType.LPArray)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray)]
            TARGET_PIN_ID[] pnTargetIDs);

        void ConnectToLocalSourcesState(
            uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray)]
            TARGET_PIN_ID_STATE[] pnTargetIDs,
            out IntPtr ppTargetDefs);

        void DisconnectToLocalSourcesState(uint dwCount,
            [MarshalAs(UnmanagedType.LPArray)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray)]
            TARGET_PIN_ID_STATE[] pnTargetIDs);

    }

    [ComImport]
    [Guid("B9AEA2EB-A1AF-4d82-9CCB-243CE29D7961")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPinDataInfo
    {
        /// <summary>
        /// Returns average, minimum and maximum scan period as three out values.
        /// </summary>
        void GetScanPeriod([Out] out uint pdwAverage, [Out] out uint pdwMin, [Out] out uint pdwMax);

        void Enable([In] int bEnable);

        void DirectReceive([In, MarshalAs(UnmanagedType.Struct)] ref object pvarVal,  [In] SelbeLiaLib._FILETIME ftTimeStamp,  [In] UInt32 dwValidity);

        /// <summary>
        /// PreserveSig hands back the native int return as is, and no exception is raised from it.
        /// </summary>
        [PreserveSig]
        int IsEnable();

        /// <summary>
        /// Written in get_ method form with an out BSTR, so the name arrives through the parameter
        /// instead of a property.
        /// </summary>
        void get_FullName([Out, MarshalAs(UnmanagedType.BStr)] out string pbstrFullName);

        /// <summary>
        /// Set-only, so only a setter occupies this position in the interface.
        /// </summary>
        [DispId(1610678277)]
        int OnlyScanByChange { set; }

        [DispId(9)]
        bool EnableSourceValues { [param: In] set; }
    }

    [ComImport]
    [Guid("4569D180-2F7C-11D4-AA8C-0080AD8A749F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPinInternal
    {
        void SetName([In, MarshalAs(UnmanagedType.LPWStr)] string wszName);

        void SetValueType([In] int vtValue);

        void SetHost([In, MarshalAs(UnmanagedType.IDispatch)] object pDispHost);

        /// <summary>
        /// The VARIANT is passed by reference as object marshaled with UnmanagedType.Struct.
        /// </summary>
        void SetValue([In, MarshalAs(UnmanagedType.Struct)] ref object pvarValue);

        void SetValidity([In] UInt32 dwValidity);

        void SetTimeStamp([In] SelbeLiaLib._FILETIME fTime);

        void SetID([In] int nID);

        /// <summary>
        /// IsDataChanged returns the native int directly; clearing the flag is the separate
        /// ClearChangedFlag call.
        /// </summary>
        [PreserveSig]
        int IsDataChanged();

        void ClearChangedFlag();

        void GetFB([Out, MarshalAs(UnmanagedType.IUnknown)] out object ppUnkFB);

        void GetTimeStamp([Out] out SelbeLiaLib._FILETIME pfTime);

        void RemoveConnections();

        /// <summary>
        /// The three arguments are raw pointers, so the caller supplies and reads the native
        /// storage for value, time and validity.
        /// </summary>
        void get_Data(System.IntPtr pvarValue, System.IntPtr pfTime, System.IntPtr pdwValidity);

        void SetArchive([In, MarshalAs(UnmanagedType.IUnknown)] object newVal, [In] UInt32 hServer);

        void ReInit();

        void SetFlags(UInt32 dwMask, UInt32 dwFlags);

        /// <summary>
        /// Returns the same pair of types SetArchive takes: an IUnknown object and a UInt32 handle.
        /// </summary>
        void GetArchive([Out, MarshalAs(UnmanagedType.IUnknown)] out object pArchive, [Out] out UInt32 hServer);
    }

    /// <summary>
    /// Dual interface flagged dispatchable, so its members can be reached through the vtable or
    /// through IDispatch with the given DispIds.
    /// </summary>
    [ComImport]
    [Guid("77A66D01-3ABA-11D3-8670-004F56008184")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IPinDataTransfer
    {
        /// <summary>
        /// Get and set both carry the SelbeLiaLib.TMode alias.
        /// </summary>
        [DispId(1)]
        [ComAliasName("SelbeLiaLib.TMode")]
        SelbeLiaLib.TMode TransferMode { [return: ComAliasName("SelbeLiaLib.TMode")] get; [param: In, ComAliasName("SelbeLiaLib.TMode")] set; }

        [DispId(2)]
        int NotifyEvents { get; [param: In] set; }

        /// <summary>
        /// Takes the same value, time stamp and validity arguments as DirectReceive, plus lFlags.
        /// </summary>
        void Receive([In, MarshalAs(UnmanagedType.Struct)] ref object pvarVal, [In] SelbeLiaLib._FILETIME ftTimeStamp, [In] UInt32 dwValidaty, [In] int lFlags);

        void Push([In] int lFlags);

        /// <summary>
        /// Request and TransferRequest both use PreserveSig, so their int results come back without
        /// exceptions.
        /// </summary>
        [PreserveSig]
        int Request([In] int lWave);

        [PreserveSig]
        int TransferRequest([In] int lWave);
    }

    [ComImport]
    [Guid("B180AF4D-FE4F-4B19-8F57-0E6F521C34FF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INetRTNetworkManager
    {
        bool GetUseNetConnections(int compIndex);

        /// <summary>
        /// nCompIndex is parameter 0 here, so SizeParamIndex = 1 points at dwCount; with dwCount 2,
        /// two attribute IDs and two target IDs are marshaled. The proxies come back as an IUnknown
        /// array in prgpUnkProxy.
        /// </summary>
        void ConnectToForeignSources(int nCompIndex,
        UInt32 dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            TARGET_PIN_ID[] pnTargetIDs,
            [MarshalAs(UnmanagedType.LPArray)]
            out TARGET_PIN_DEF[] ppTargetDefs,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown)]
            out object[] prgpUnkProxy);

        void DisconnectToForeignSources(
            int nCompIndex,
            UInt32 dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            TARGET_PIN_ID[] pnTargetIDs);

        /// <summary>
        /// Matches ConnectToForeignSources with TARGET_PIN_ID_STATE targets, again sized by dwCount
        /// at index 1.
        /// </summary>
        void ConnectToForeignSourcesState(
            int nCompIndex,
            uint dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            TARGET_PIN_ID_STATE[] pnTargetIDs,
            [MarshalAs(UnmanagedType.LPArray)]
            out TARGET_PIN_DEF[] ppTargetDefs,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown)]
            out object[] prgpUnkProxy);

        void DisconnectToForeignSourcesState(int nCompIndex, uint dwCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            int[] pnAttrIDs,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            TARGET_PIN_ID_STATE[] pnTargetIDs);

        bool GetCheckProtection(int compIndex);
        void WaitOPCUASubscription(string param);
    }

    [ComImport]
    [Guid("4A3E053E-65E5-4afa-8F1F-3175BB8E8D71")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistRTSessionFast
    {
        /// <summary>
        /// SaveState writes into a caller buffer of dwMaxSize bytes and reports size and version
        /// through pnSize and pnVersion; LoadState takes a size, a buffer and a version of the same
        /// kinds.
        /// </summary>
        void SaveState(uint dwFlags, uint dwMaxSize, IntPtr pbyData, out int pnSize, out int pnVersion);
        void LoadState(uint dwFlags, uint dwSize, IntPtr pbyData, int nVersion);
    }

    [ComImport]
    [Guid("94D88A3A-350A-4dbe-AF86-BD2DAC3DA08F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRunInController
    {
        /// <summary>
        /// pController is marshaled as IUnknown, and the configuration comes back as an
        /// FB_CONFIG_CONTROLLER struct.
        /// </summary>
        void GetConfigForController(
            [MarshalAs(UnmanagedType.IUnknown)] object pController,
            out FB_CONFIG_CONTROLLER pConfig);
    }

    [ComImport]
    [Guid("EDB4282A-6FE3-42B3-9B5B-F7E809890B3D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMainTimer
    {
        /// <summary>
        /// Each Dummy method holds a vtable slot, so the properties between them keep their
        /// positions; removing one shifts every later member.
        /// </summary>
        void Dummy();
        string Protection { get; }
        string Restrictions { get; }
        void Dummy2();
        void Dummy3();
        uint SystemCode { get; }
        string SerialId { get; }
        string VersionName { get; }
        void Dummy4();
        void Dummy5();
        void Dummy6();
        void Dummy7();
        void Dummy8();
        void Dummy9();
        void Dummy10();
    }

    [ComImport]
    [Guid("007C1795-23A8-44b2-8C0D-88987A11470C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IProjectInternal
    {
        /// <summary>
        /// SizeParamIndex = 2 refers to the out pdwCount, so the callee's returned count sets how
        /// many MS_DOC_INFO entries are read into ppDocs.
        /// </summary>
        void GetDocuments(
            object pUnkObject, 
            UInt32 dwFlags, 
            out UInt32 pdwCount, 
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] out MS_DOC_INFO[] ppDocs);

        void GetDocumentInfo(
            [MarshalAs(UnmanagedType.Interface)] SelbeLiaLib.ITreeItem pUnkObject, 
            [MarshalAs(UnmanagedType.BStr)] string bstrDocKey, 
            Int32 bSysInfo, 
            [MarshalAs(UnmanagedType.IUnknown)] out object ppInfo);

        /// <summary>
        /// The out array is sized by dwCount at index 0, so pIds with three IDs and dwCount 3
        /// yields three IUnknown items.
        /// </summary>
        void ItemsById(
            uint dwCount, 
            [MarshalAs(UnmanagedType.LPArray)] int[] pIds, 
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 0)] out object[] ppItems);
    }
}
