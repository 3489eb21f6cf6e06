#pragma warning disable 1591

namespace SelbeLiaLib
{
    /// <summary>
    /// No InterfaceType is given, so the runtime treats the interface as dual: vtable slots follow
    /// the IDispatch methods in declaration order, and late-bound callers use the DispIds instead.
    /// Both must match the COM object exactly, so reordering members, or accessors inside a
    /// property, moves later slots. The DispIds run 5 to 16 with 12 not used here.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("AF942BA0-A836-11D3-A045-8268C865C1E5")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    public interface IScanMethod
    {
        /// <summary>
        /// Read-only; the enum crosses as its underlying integer, and ComAliasName only records the
        /// type name used on the COM side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.ssScanPos")]
        SelbeLiaLib.ssScanPos Pos
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.ssScanPos")]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.ssScanOrient")]
        SelbeLiaLib.ssScanOrient Orient
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [return: System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.ssScanOrient")]
            get;
        }

        /// <summary>
        /// The pin object is marshalled as an IDispatch pointer, so an object that exposes no
        /// IDispatch fails to marshal before the call is made. The index written to plPinIdx has
        /// the same int type and naming as the lPinIdx parameters of NewValue and RequestData.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RegisterPin(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object piDispPin,
            [System.Runtime.InteropServices.InAttribute()] int nFB,
            out int plPinIdx);

        /// <summary>
        /// pvarVal travels as a VARIANT passed by reference, but the In attribute makes marshalling
        /// one-way, so anything the callee writes into it is not copied back into the caller's
        /// object. bNewRequest is a plain int passed unchanged, not a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void NewValue(
            [System.Runtime.InteropServices.InAttribute()] int lPinIdx,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvarVal,
            [System.Runtime.InteropServices.InAttribute()] uint dwValidity,
            [System.Runtime.InteropServices.InAttribute()] int bNewRequest);

        /// <summary>
        /// lWave is the same int type that IScanRT.CreateWave returns in pnWave.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RequestData(
            [System.Runtime.InteropServices.InAttribute()] int lPinIdx,
            [System.Runtime.InteropServices.InAttribute()] int lWave);

        /// <summary>
        /// Takes the cycle object as a bare IUnknown pointer rather than IDispatch.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCycle(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkCycle);

        /// <summary>
        /// The int result is the trailing out value of the native call, returned as-is and not
        /// turned into bool, so callers must test the number themselves.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int IsEqual([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object piDispSMOther);

        /// <summary>
        /// The function block goes over as IDispatch; ISessionScan.RegisterFB has a different
        /// signature taking IUnknown.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RegisterFB([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDispFB);

        /// <summary>
        /// Write-only: only a setter is declared, so reading Scale does not compile; the assigned
        /// object is marshalled as IUnknown.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        object Scale
        {
            [System.Runtime.InteropServices.DispIdAttribute(14)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            set;
        }

        /// <summary>
        /// A 64-bit value. The getter is declared before the setter, and that order fixes their two
        /// vtable slots.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        long ObjectStateId
        {
            [System.Runtime.InteropServices.DispIdAttribute(15)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(15)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }

        /// <summary>
        /// Unlike RegisterPin, the pin goes over as IUnknown rather than IDispatch, and a 64-bit
        /// state id of the same type as ObjectStateId is added.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RegisterPinWithState(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkPin,
            [System.Runtime.InteropServices.InAttribute()] int nFB,
            [System.Runtime.InteropServices.InAttribute()] long nStateId,
            out int plPinIdx);
    }

    /// <summary>
    /// IUnknown-based, so its slots start right after QueryInterface, AddRef and Release, and
    /// declaration order is the only thing tying each member to its native slot. Adding, removing
    /// or reordering any member shifts every later call. ComConversionLoss marks that some
    /// signatures here are not fully typed, as with the raw pointers of GetFunkBlocks.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("1174556F-E34D-11D3-AC35-A46B4AA6D40B")]
    [System.Runtime.InteropServices.ComConversionLossAttribute()]
    public interface IScanRT
    {
        /// <summary>
        /// Both object arguments are marshalled as IDispatch. The priority is a 16-bit short and
        /// the wave an int, matching the native parameter widths.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void NewRequest(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object piPin,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object piDispFB,
            [System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.RequestType")] [System.Runtime.InteropServices.InAttribute()] SelbeLiaLib.RequestType rtRequestType,
            [System.Runtime.InteropServices.InAttribute()] short sPriority,
            [System.Runtime.InteropServices.InAttribute()] int lWave);

        /// <summary>
        /// The string is converted to a BSTR for the call; a null string goes over as a null BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ExecuteCommand(
            [System.Runtime.InteropServices.InAttribute()] SelbeLiaLib.EScanManagerCommand nCommand,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrParam);

        /// <summary>
        /// Returns three 32-bit unsigned figures through out parameters for the given function
        /// block.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetFBScanInfo(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDispFB,
            out uint pdwAverage,
            out uint pdwMin,
            out uint pdwMax);

        /// <summary>
        /// Same shape as GetFBScanInfo: one IDispatch in, three uint values out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetCirculations(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDispFB,
            out uint pdwAverage,
            out uint pdwMin,
            out uint pdwMax);

        /// <summary>
        /// Six outputs in a fixed order, three doubles and three ints interleaved; swapping their
        /// order here would make the callee write a double where an int is expected.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetPerfomance(
            out double pfRequests,
            out int pnRequestsMax,
            out double pfThreads,
            out int pnThreadsMax,
            out double pfScans,
            out double pfReqInBufTime);

        /// <summary>
        /// Given a wave number, returns a RequestType and a source wave, the same two kinds of
        /// value that CreateWave takes as input.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetWave(
            [System.Runtime.InteropServices.InAttribute()] int lWave,
            [System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.RequestType")] out SelbeLiaLib.RequestType prtType,
            out int pnSourceWave);

        /// <summary>
        /// Both pointers are passed by value as IntPtr, so the marshaller does nothing with them.
        /// The caller must supply addresses of storage the callee can write, and must handle and
        /// release whatever lands there; pdwCount is the only typed output.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetFunkBlocks(
            out uint pdwCount,
            [System.Runtime.InteropServices.OutAttribute()]  System.IntPtr ppUnk,
            [System.Runtime.InteropServices.OutAttribute()]  System.IntPtr ppLongNames);

        /// <summary>
        /// Given a request type and a source wave, returns the new wave number through pnWave.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CreateWave(
            [System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.RequestType")] [System.Runtime.InteropServices.InAttribute()] SelbeLiaLib.RequestType rtType,
            [System.Runtime.InteropServices.InAttribute()] int nSourceWave,
            out int pnWave);

        /// <summary>
        /// The logical name goes over as a BSTR, and both objects as IUnknown pointers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RegisterComp(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLogicalName,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pProxy,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkTreeItem);

        /// <summary>
        /// Same as RegisterComp plus a KeyType int that is passed unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RegisterCompEx(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLogicalName,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pProxy,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkTreeItem,
            [System.Runtime.InteropServices.InAttribute()] int KeyType);

        /// <summary>
        /// Returns a 32-bit unsigned value for the given cycle number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetCyclePriority(
            [System.Runtime.InteropServices.InAttribute()] int nCycle,
            out uint pdwPriority);

        /// <summary>
        /// Read-only uint property. The interface is IUnknown-based, so calls reach it through its
        /// vtable slot and the DispId plays no part in them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610678283)]
        uint UpdateEvent
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Takes a worker number and returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateWorkerStatus(
            [System.Runtime.InteropServices.InAttribute()] int nWorker);

        /// <summary>
        /// The message goes over as a null-terminated UTF-16 pointer, not a BSTR. The marshaller
        /// owns that buffer only for the duration of the call, so the callee cannot keep the
        /// pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Trace(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string szMsg,
            [System.Runtime.InteropServices.InAttribute()] int nLevel);

        /// <summary>
        /// C# has no named properties with parameters, so this indexed getter appears as a method
        /// that keeps its accessor name; the count comes back as the trailing out value of the
        /// native call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int get_CompDynConnectionsCount(
            [System.Runtime.InteropServices.InAttribute()] int lCompIndex);

        /// <summary>
        /// The project object is returned through an IUnknown out parameter and wrapped by the
        /// runtime.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_RemoteProject(
            [System.Runtime.InteropServices.InAttribute()] int nCompIndex,
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object pUnkProject);

        /// <summary>
        /// Read-only; the value comes back as an IUnknown pointer wrapped in a runtime callable
        /// wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610678288)]
        object MainTimer
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            get;
        }

        /// <summary>
        /// Both inputs and the result are 32-bit unsigned integers, passed and returned unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        uint WaitThreadsState(
            [System.Runtime.InteropServices.InAttribute()] uint dwStateFlags,
            [System.Runtime.InteropServices.InAttribute()] uint dwTimeout);

        /// <summary>
        /// Indexed getter declared as a method; the proxy is the trailing out value and comes back
        /// as IUnknown.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object get_CompProxy(
            [System.Runtime.InteropServices.InAttribute()] int nCompIndex);

        /// <summary>
        /// Indexed setter declared as a method, taking the component index and the mode as plain
        /// ints.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_CompMode(
            [System.Runtime.InteropServices.InAttribute()] int nCompIndex,
            [System.Runtime.InteropServices.InAttribute()] int nMode);

        /// <summary>
        /// Like set_CompMode with an extra key type int; it is a separate slot, not an overload.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_CompModeAndKeyType(
            [System.Runtime.InteropServices.InAttribute()] int nCompIndex,
            [System.Runtime.InteropServices.InAttribute()] int nMode,
            [System.Runtime.InteropServices.InAttribute()] int nKeyType);
    }

    /// <summary>
    /// Dual interface by default and through its type-library flags: vtable order and DispIds 1 to
    /// 4 must both match the COM object.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("592A7FCE-C4EE-4BBE-96C8-83EBA3F65A16")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    public interface ISchedule
    {
        /// <summary>
        /// Read-only entry count.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        int Count
        {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The three strings go over as BSTRs. The DateTime is converted to an OLE Automation DATE,
        /// which is a double, so precision finer than the DATE format allows does not survive the
        /// call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Add(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrDocument,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrAction,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrParam,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.RepeatType")] SelbeLiaLib.RepeatType rtRepeat,
            [System.Runtime.InteropServices.InAttribute()] System.DateTime date);

        /// <summary>
        /// Takes no arguments and returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoveAll();

        /// <summary>
        /// Returns the entry at lIndex through five out parameters. Each BSTR is copied into a
        /// managed string and then freed by the marshaller, and the DATE is converted back into a
        /// DateTime.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetAction(
            [System.Runtime.InteropServices.InAttribute()] int lIndex,
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrDocument,
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrAction,
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrParam,
            [System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.RepeatType")] out SelbeLiaLib.RepeatType prtRepeat,
            out System.DateTime pdate);
    }

    /// <summary>
    /// IUnknown-based: declaration order alone maps each member to its vtable slot.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("68445DCB-7113-46CE-BB8D-ADC9B6A887DF")]
    public interface ISecurityServiceCOM
    {
        /// <summary>
        /// ToRuntime and ShowActionLog take no arguments and return nothing; only their slot
        /// position ties them to the native methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ToRuntime();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ShowActionLog();

        /// <summary>
        /// Request and reply are BSTRs; the reply comes back as the trailing out value and becomes
        /// a managed string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Login(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrRequest);

        /// <summary>
        /// The enum result is the trailing out value of the native call; the message comes back
        /// separately as a BSTR copied into a string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        SelbeLiaLib.ELoginStatus LoginRemoteUser(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrUserName,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPassword,
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrMessage);

        /// <summary>
        /// The tree item is marshalled as its COM interface pointer. With no MarshalAs, COM interop
        /// passes bool as VARIANT_BOOL, so bCheckPassword and the result use that 2-byte form.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool CheckUser(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] SelbeLiaLib.TreeItem pCompItem,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrUserName,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPassword,
            [System.Runtime.InteropServices.InAttribute()] bool bCheckPassword,
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrMessage);

        /// <summary>
        /// Returns one bool and writes another bool plus a message through out parameters, all
        /// using the default COM interop bool form.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool CheckProgramAndProject(
            out bool pbIsExit,
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrMessage);

        /// <summary>
        /// Takes no arguments and returns a bool through the trailing out value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsWriteActionBeforeConfirmation();

        /// <summary>
        /// Takes no arguments and returns a bool, like IsWriteActionBeforeConfirmation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool CheckEndingSession();

        /// <summary>
        /// LockUserSession and UnlockUserSession are separate slots with no arguments or results.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LockUserSession();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UnlockUserSession();

        /// <summary>
        /// Takes no arguments; its slot sits last in this interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ChangeUserPassword();

    }

    /// <summary>
    /// IUnknown-based stream interface with two slots; the GUID must match the interface the COM
    /// object answers to.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("0C733A30-2A1C-11CE-ADE5-00AA0044773D")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISequentialStream
    {
        /// <summary>
        /// cb is the byte count asked for, and pcbRead receives how many bytes the callee reports
        /// reading.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoteRead(
            out byte pv,
            [System.Runtime.InteropServices.InAttribute()] uint cb,
            out uint pcbRead);

        /// <summary>
        /// pv is passed by reference with In, so its data goes to the callee only; cb is the byte
        /// count and pcbWritten receives what the callee reports writing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoteWrite(
            [System.Runtime.InteropServices.InAttribute()] ref byte pv,
            [System.Runtime.InteropServices.InAttribute()] uint cb,
            out uint pcbWritten);
    }

    /// <summary>
    /// IUnknown-based, string-keyed service lookup interface.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("B3F4DF3D-DAC2-450E-87F2-578774A3E919")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IServicesHolder
    {
        /// <summary>
        /// The service name and request go over as BSTRs; the reply comes back as a BSTR copied
        /// into a managed string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Process(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrService,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrRequest);

        /// <summary>
        /// Returns the service as a bare IUnknown. Casting the result to a typed interface makes
        /// the runtime call QueryInterface, and a failed cast throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        object GetService(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrService);

        /// <summary>
        /// The host object is marshalled as IUnknown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void InitServicesHolder(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkHost);
    }

    /// <summary>
    /// IUnknown-based; declaration order, including the two write-only properties at the end, fixes
    /// the vtable layout.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("511F8112-E8B2-4FE1-92F8-325B5D297327")]
    public interface ISessionScan
    {
        /// <summary>
        /// bImmediateWrite is a plain int passed unchanged; the tree pin goes over as IUnknown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetVarParams(
            [System.Runtime.InteropServices.InAttribute()] int lPinIdx,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkTreePin,
            [System.Runtime.InteropServices.InAttribute()] int bImmediateWrite);

        /// <summary>
        /// Start takes the project object as IUnknown; Stop, below it, takes nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Start(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkProject);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Stop();

        /// <summary>
        /// Unlike IScanMethod.RegisterFB, this takes IUnknown plus an id and flags; they sit in
        /// different interfaces and vtables.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RegisterFB(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkFB,
            [System.Runtime.InteropServices.InAttribute()] int lID,
            [System.Runtime.InteropServices.InAttribute()] uint dwFlags);

        /// <summary>
        /// Write-only: there is no getter, so the value cannot be read back through this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610678276)]
        int SavePeriod
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }

        /// <summary>
        /// Write-only int property, like SavePeriod.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610678277)]
        int MaxLoadTime
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }

    /// <summary>
    /// IUnknown-based; each getter returns a typed interface wrapper.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("72A05A48-3EF7-4CED-AC20-C7FA7326DB29")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISettingsServiceCOM
    {
        /// <summary>
        /// Marshalled as Interface, so the runtime wraps the returned pointer as IPostsCOM
        /// directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        SelbeLiaLib.IPostsCOM GetPosts();

        /// <summary>
        /// GetUsers and GetWorktimes each take a component id and return a typed interface wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        SelbeLiaLib.IUsersCOM GetUsers(
            [System.Runtime.InteropServices.InAttribute()] int lCompID);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        SelbeLiaLib.IWorktimesCOM GetWorktimes(
            [System.Runtime.InteropServices.InAttribute()] int lCompID);

        /// <summary>
        /// Name, begin and end all come back through out parameters; both dates cross as OLE
        /// Automation DATE values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetCurrentWorktime(
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrName,
            out System.DateTime pdtBegin,
            out System.DateTime pdtEnd);
    }

    /// <summary>
    /// IUnknown-based, with the OLE automation type-library flag.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation)]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("39068BA5-C187-457C-8A39-7A1BD5603288")]
    public interface ISpecifyPropertyPagesForItems
    {
        /// <summary>
        /// The Guid is passed by value as a 16-byte struct, not by pointer. The item is marshalled
        /// as its ITreeObject interface pointer, and the bool result uses the default COM interop
        /// bool form.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool CanShowPropPage(
            [System.Runtime.InteropServices.InAttribute()]  System.Guid guid,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] SelbeLiaLib.ITreeObject pItem);
    }

    /// <summary>
    /// IUnknown-based set of hooks: each member returns void and takes one object, none, or an
    /// object plus a state enum. Object parameters carry no In attribute but are still marshalled
    /// as IUnknown pointers.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("E8D29BB1-1FDA-45B0-A494-702554FD2C62")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStarter
    {
        /// <summary>
        /// The application object arrives as an IUnknown pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnStart(
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkApplication);

        /// <summary>
        /// Takes no arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnEnd();

        /// <summary>
        /// The project-related methods below each take the project as IUnknown. Their slot order is
        /// fixed by declaration, not by the order in which they might be called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AfterOpenProject(
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkProject);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void BeforeSaveProject(
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkProject);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AfterSaveProject(
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkProject);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void BeforeCloseProject(
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkProject);

        /// <summary>
        /// The state enum crosses as its underlying integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PrepareRuntime(
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkProject,
            SelbeLiaLib.EPrepareRuntimeState state);

        /// <summary>
        /// Same shape as PrepareRuntime, with its own state enum.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RollbackRuntime(
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkProject,
            SelbeLiaLib.ERollbackRuntimeState state);

        /// <summary>
        /// AfterSaveDocument is declared before BeforeSaveDocument, and that declaration order, not
        /// name order, sets their slots.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AfterSaveDocument(
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkAttribute);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void BeforeSaveDocument(
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkAttribute);
    }

    /// <summary>
    /// Dual interface: DispIds 1 to 3 and vtable order must both match the COM object.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("A3259DE0-189C-49D9-A628-712A277209D5")]
    public interface IStateIndicatorFB
    {
        /// <summary>
        /// Read-write; getter then setter occupy consecutive slots in that order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        int PinCount
        {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }

        /// <summary>
        /// The color is a 32-bit OLE_COLOR value, not a System.Drawing.Color;
        /// ColorTranslator.FromOle converts it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetPinColor(
            [System.Runtime.InteropServices.InAttribute()] int lIndex,
            [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")] out uint oleColor);

        /// <summary>
        /// Takes an OLE_COLOR as a uint; ColorTranslator.ToOle produces one from a
        /// System.Drawing.Color.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetPinColor(
            [System.Runtime.InteropServices.InAttribute()] int lIndex,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")] uint newColor);
    }
}

#pragma warning restore 1591
