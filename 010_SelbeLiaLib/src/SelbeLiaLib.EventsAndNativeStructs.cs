/*
 * Declares the managed views through which .NET code creates native COM components, receives their
 * callbacks and exchanges native structures with them. The two ComImport classes forward every
 * extern member call to a COM object that the runtime creates from the class GUID. The event
 * interfaces are implemented by managed sinks that native code calls back into, and the
 * ComVisible(false) delegates repeat those callback signatures. The structs are copied field by
 * field across the boundary, so their order, packing and widths must match the native definitions.
 * The enums name integer codes that cross unchanged, and no type here has managed logic of its
 * own.
 */
namespace SelbeLiaLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Because of ComImport, `new ValueTypeDlgClass()` asks COM to create the object registered
    /// under this GUID, and it fails if that class is not registered. ClassInterfaceType.None adds
    /// no class interface, so callers reach the object only through the interfaces it lists.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("C72F6EBB-E888-4915-BE00-7B7D9AF290C9")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(2)))]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class ValueTypeDlgClass : ITypeValueDlg, ValueTypeDlg
    {

        /// <summary>
        /// The extern InternalCall members have no managed body; the runtime routes each call to
        /// the COM object. The bool return travels as a COM boolean, and the parent window handle
        /// travels as a 32-bit int, as the OLE_HANDLE alias states.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool ShowDialog([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_HANDLE")] int wndParent);

        /// <summary>
        /// DispId values identify members when they are called through dispatch, so changing one
        /// makes late-bound calls reach a different native member.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(6)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ShowDisableCheck([global::System.Runtime.InteropServices.InAttribute()] bool newVal);

        /// <summary>
        /// Both strings are marshalled as BSTRs, which the marshaller allocates for the call and
        /// frees afterwards. A null string crosses as a null BSTR.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(9)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetDateTimeFormat([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFormatTime, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFormatDate);

        /// <summary>
        /// The text crosses as one BSTR, allocated and freed around the call just like the format
        /// strings above.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(10)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetDialogText([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrDialogText);
    }


    /// <summary>
    /// Sequential layout with Pack = 4 places the fields in declaration order on 4-byte boundaries.
    /// Reordering or retyping any field therefore shifts every later offset seen by native code.
    /// ComConversionLoss marks the pointer fields that stay raw IntPtr values instead of typed
    /// data.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
    public struct _COAUTHIDENTITY
    {

        /// <summary>
        /// Raw address of the user-name buffer; the marshaller does not follow it, so the caller
        /// allocates, fills and frees that memory.
        /// </summary>
        [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr User;

        /// <summary>
        /// Length that pairs with User; it is not derived from the buffer, so it must be set to
        /// match whatever User points at.
        /// </summary>
        public uint UserLength;

        /// <summary>
        /// Domain buffer address, handled like User: its memory is owned and freed by the code that
        /// fills this struct.
        /// </summary>
        [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr Domain;

        /// <summary>
        /// Length for the Domain buffer, kept in step with it by hand.
        /// </summary>
        public uint DomainLength;

        /// <summary>
        /// Password buffer address, also raw; the caller controls its lifetime and its contents.
        /// </summary>
        [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr Password;

        /// <summary>
        /// Length for the Password buffer, maintained together with Password.
        /// </summary>
        public uint PasswordLength;

        /// <summary>
        /// Passed through unchanged; the native side interprets these bits.
        /// </summary>
        public uint Flags;
    }


    /// <summary>
    /// The same Pack = 4 sequential rule applies here: field order and types fix the offsets native
    /// code reads.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
    public struct _COAUTHINFO
    {

        /// <summary>
        /// Numeric service code passed straight to native code without managed checks.
        /// </summary>
        public uint dwAuthnSvc;

        public uint dwAuthzSvc;

        /// <summary>
        /// Marshalled as a pointer to a null-terminated UTF-16 string that the marshaller creates
        /// from the managed string for the duration of the call.
        /// </summary>
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pwszServerPrincName;

        public uint dwAuthnLevel;

        public uint dwImpersonationLevel;

        /// <summary>
        /// Raw pointer, typically to a _COAUTHIDENTITY block; the marshaller does not convert it,
        /// so the caller marshals that struct into memory it owns.
        /// </summary>
        [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr pAuthIdentityData;

        public uint dwCapabilities;
    }


    /// <summary>
    /// Four fields in declaration order under Pack = 4. The reserved fields hold their slots in the
    /// layout and must stay in place even if unused.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
    public struct _COSERVERINFO
    {

        public uint dwReserved1;

        /// <summary>
        /// Sent to native code as a UTF-16 string pointer; a null string becomes a null pointer.
        /// </summary>
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pwszName;

        /// <summary>
        /// Raw pointer, typically to a _COAUTHINFO; it stays an IntPtr, so the referenced struct is
        /// marshalled and freed by the caller.
        /// </summary>
        [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr pAuthInfo;

        public uint dwReserved2;
    }


    /// <summary>
    /// Two 32-bit halves of one 64-bit tick count. The value is ((ulong)dwHighDateTime &lt;&lt; 32)
    /// | dwLowDateTime; for example, high 1 and low 0 give 4294967296 ticks of 100 ns each, about
    /// 429.5 seconds. DateTime.FromFileTimeUtc can convert the combined value.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct _FILETIME
    {

        /// <summary>
        /// Low 32 bits of the combined count. Carrying past 0xFFFFFFFF must increment
        /// dwHighDateTime.
        /// </summary>
        public uint dwLowDateTime;

        public uint dwHighDateTime;
    }


    /// <summary>
    /// InterfaceType 1 makes this an IUnknown-only interface, so methods bind by vtable slot in
    /// declaration order. Inserting or reordering methods sends native calls to the wrong method.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("F55A1F76-1F16-4703-8254-BA88FE4D1CA6")]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(1)))]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    public interface _IErrorTracerEvents
    {

        /// <summary>
        /// First vtable slot after IUnknown; it takes no arguments and returns nothing.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnNewError();

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnClearFlag();
    }


    /// <summary>
    /// Also IUnknown-only, so the six methods below are matched to native slots purely by their
    /// order.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("0274235E-4D0F-43F5-A270-BECD59CDF737")]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(1)))]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    public interface _IGroupDataTransferEvents
    {

        /// <summary>
        /// bThisSide crosses as a plain int rather than bool, so the implementation tests it
        /// against zero itself.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnConnect([global::System.Runtime.InteropServices.InAttribute()] int bThisSide);

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnDisconnect([global::System.Runtime.InteropServices.InAttribute()] int bThisSide);

        /// <summary>
        /// MarshalAs Error treats hrError as an HRESULT; a negative value means failure. For
        /// example, 0x80004005 arrives as the int -2147467259.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnSendError([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Error)] int hrError);

        /// <summary>
        /// Carries an HRESULT like OnSendError plus an nCause integer whose meaning is set by the
        /// native sender.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnGeneralError([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Error)] int hrError, [global::System.Runtime.InteropServices.InAttribute()] int nCause);

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnSendSuccess();

        /// <summary>
        /// Last slot in this interface; any method appended to the native interface would have to
        /// be added after it.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnDataReceived();
    }


    /// <summary>
    /// ComVisible(false) hides this delegate from COM. Its parameter list repeats OnConnect so that
    /// a handler receives the same int flag.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IGroupDataTransferEvents_OnConnectEventHandler([global::System.Runtime.InteropServices.InAttribute()] int bThisSide);


    /// <summary>
    /// Matches OnDataReceived: no arguments, no result.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IGroupDataTransferEvents_OnDataReceivedEventHandler();


    /// <summary>
    /// Repeats OnDisconnect's single int parameter.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IGroupDataTransferEvents_OnDisconnectEventHandler([global::System.Runtime.InteropServices.InAttribute()] int bThisSide);


    /// <summary>
    /// Keeps the HRESULT marshalling of OnGeneralError, so hrError has the same sign convention as
    /// in the interface method.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IGroupDataTransferEvents_OnGeneralErrorEventHandler([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Error)] int hrError, [global::System.Runtime.InteropServices.InAttribute()] int nCause);


    /// <summary>
    /// Same HRESULT treatment as OnSendError.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IGroupDataTransferEvents_OnSendErrorEventHandler([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Error)] int hrError);


    /// <summary>
    /// Matches the argument-less OnSendSuccess.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IGroupDataTransferEvents_OnSendSuccessEventHandler();


    /// <summary>
    /// InterfaceType 2 makes this a dispatch-only interface. Native code calls it through IDispatch
    /// by DispId, so the DispId values matter and member order does not.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("D1941D2B-E08C-11D2-95E6-000000000000")]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(2)))]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    public interface _IObjPaletteEvents
    {

        /// <summary>
        /// Receives its argument as a BSTR that the marshaller turns into a managed string; a null
        /// BSTR arrives as null.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SelectObject([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrObject);

        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UnselectObject();

        /// <summary>
        /// Receives a single BSTR, like SelectObject.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DisplayHelp([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrHelpFile);
    }


    /// <summary>
    /// Carries the BSTR string parameter of DisplayHelp with the same marshalling.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IObjPaletteEvents_DisplayHelpEventHandler([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrHelpFile);


    /// <summary>
    /// Repeats SelectObject's string parameter.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IObjPaletteEvents_SelectObjectEventHandler([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrObject);


    /// <summary>
    /// Matches the argument-less UnselectObject.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IObjPaletteEvents_UnselectObjectEventHandler();


    /// <summary>
    /// With no InterfaceType attribute the runtime treats the interface as dual, so both its vtable
    /// order and its DispId must stay aligned with the native definition.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("05BABE27-E646-11D3-AC35-C9E3C011F80B")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    public interface _IPinDataEvents
    {

        /// <summary>
        /// pvarVal is a VARIANT passed by reference, and ftTimeStamp arrives by value as the
        /// two-part 64-bit time described on _FILETIME.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PinDataChanged([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvarVal, [global::System.Runtime.InteropServices.InAttribute()] _FILETIME ftTimeStamp, [global::System.Runtime.InteropServices.InAttribute()] uint dwValidity);
    }


    /// <summary>
    /// Uses the same ref VARIANT, _FILETIME and uint parameters as PinDataChanged.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IPinDataEvents_PinDataChangedEventHandler([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvarVal, [global::System.Runtime.InteropServices.InAttribute()] _FILETIME ftTimeStamp, [global::System.Runtime.InteropServices.InAttribute()] uint dwValidity);


    /// <summary>
    /// IUnknown-only, so these four callbacks bind by declaration order.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("DBB92B3F-46D2-4DC2-B4AA-A9E9BC315EA6")]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(1)))]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    public interface _IProjectEvents
    {

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnTreeChange();

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnStart();

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnStop();

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnReleaseRT();
    }


    /// <summary>
    /// Each of the four delegates below takes no arguments, matching the method it is named after.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IProjectEvents_OnReleaseRTEventHandler();


    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IProjectEvents_OnStartEventHandler();


    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IProjectEvents_OnStopEventHandler();


    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IProjectEvents_OnTreeChangeEventHandler();


    /// <summary>
    /// IUnknown-only interface with a single callback slot after IUnknown.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("24B4F900-3748-11D4-AC35-B0BBB952ED08")]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(1)))]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    public interface _IVavTimerEvents
    {

        /// <summary>
        /// dwCookie is passed back unchanged as an unsigned 32-bit value; the sink can use it to
        /// tell callbacks apart.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnTimer([global::System.Runtime.InteropServices.InAttribute()] uint dwCookie);
    }


    /// <summary>
    /// Pack = 8 keeps the 64-bit QuadPart 8-byte aligned when this struct is nested in other
    /// structures.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct _LARGE_INTEGER
    {

        public long QuadPart;
    }


    /// <summary>
    /// fContext is read together with the union u; the native side decides from it which union
    /// member is meaningful.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct _RemotableHandle
    {

        public int fContext;

        /// <summary>
        /// Explicit-layout union that starts right after the 4-byte fContext.
        /// </summary>
        public __MIDL_IWinTypes_0009 u;
    }


    /// <summary>
    /// Unsigned 64-bit counterpart of _LARGE_INTEGER with the same 8-byte alignment.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct _ULARGE_INTEGER
    {

        public ulong QuadPart;
    }


    /// <summary>
    /// Explicit layout with both fields at offset 0 makes this a union: the struct is 4 bytes, and
    /// writing one field overwrites the other.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Explicit, Pack = 4)]
    public struct __MIDL_IWinTypes_0009
    {

        [global::System.Runtime.InteropServices.FieldOffsetAttribute(0)]
        public int hInproc;

        /// <summary>
        /// Shares storage with hInproc, so setting hRemote = 5 also makes hInproc read 5.
        /// </summary>
        [global::System.Runtime.InteropServices.FieldOffsetAttribute(0)]
        public int hRemote;
    }


    /// <summary>
    /// Enum values cross as plain integers, so the explicit numbers must stay fixed; renumbering a
    /// member changes what native code receives.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0001_0082_0001
    {

        RT_PUSH = 0,

        RT_REQUEST = 1,
    }


    /// <summary>
    /// Same names and values as ssScanPos, so casting between the two maps each member to its
    /// same-named counterpart.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0001_0126_0002
    {

        SP_IN = 0,

        SP_OUT = 1,
    }


    /// <summary>
    /// Matches ssScanOrient member for member, so a cast keeps the meaning.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0001_0126_0003
    {

        SO_UP = 0,

        SO_DOWN = 1,
    }


    /// <summary>
    /// Seven consecutive codes from 0 to 6; a native value outside that range still casts, but it
    /// matches no named member.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0001_0171_0001
    {

        RKE_QuickRedraw = 0,

        RKE_OnChangeRedraw = 1,

        RKE_CycleRedraw = 2,

        RKE_PeriodRedraw = 3,

        RKE_BlinkRedraw = 4,

        RKE_NoneRedraw = 5,

        RKE_CustomBlinkRedraw = 6,
    }


    /// <summary>
    /// Codes 0 to 7, with PT_NOTHING last at 7.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0002_0172_0001
    {

        PT_PIN = 0,

        PT_POUT = 1,

        PT_PINGROUP = 2,

        PT_POUTGROUP = 3,

        PT_GROUP = 4,

        PT_EVENT = 5,

        PT_PARSER = 6,

        PT_NOTHING = 7,
    }


    public enum __MIDL___MIDL_itf_Visavis_0002_0172_0002
    {

        tmDIRECT = 0,

        tmSCANS = 1,
    }


    /// <summary>
    /// Pack = 8 with a VARIANT inside: lClientID sits at offset 0 and is followed by 4 bytes of
    /// padding, so varValue starts at offset 8.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct __MIDL___MIDL_itf_Visavis_0002_0191_0001
    {

        public int lClientID;

        /// <summary>
        /// MarshalAs Struct turns the object into a full VARIANT inline in the struct, converting
        /// the managed value's type to the matching VARIANT type.
        /// </summary>
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        public object varValue;

        /// <summary>
        /// Nested by value, so its two 32-bit halves follow the VARIANT directly.
        /// </summary>
        public _FILETIME ftTimeStamp;

        public uint dwQuality;
    }


    /// <summary>
    /// Identifies an element by the pair of item ID and index within the item, plus a PinTypes code
    /// sent as its integer value.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct __MIDL___MIDL_itf_Visavis_0002_0193_0001
    {

        public int lItemID;

        public int lIndexInItem;

        [global::System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.PinTypes")]
        public PinTypes pt;
    }


    /// <summary>
    /// Two GUID and string pairs, each with its own flags. The strings are marshalled as UTF-16
    /// pointers, and the GUIDs are copied inline as 16 bytes each.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct __MIDL___MIDL_itf_Visavis_0002_0199_0001
    {

        public System.Guid guidCategory;

        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string szCategory;

        public uint dwCategoryFlags;

        public System.Guid guidRight;

        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string szRight;

        public uint dwRightFlags;

        /// <summary>
        /// Signed level value passed through unchanged.
        /// </summary>
        public int lRightLevel;
    }


    /// <summary>
    /// Codes 0 to 6; RT_NOT_REPEAT is the last value, not a terminator.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0002_0215_0001
    {

        RT_NONE = 0,

        RT_MONTH = 1,

        RT_WEEK = 2,

        RT_DAY = 3,

        RT_WORK = 4,

        RT_HOUR = 5,

        RT_NOT_REPEAT = 6,
    }


    /// <summary>
    /// Two-valued selector, 0 or 1.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0002_0215_0002
    {

        EA_FB_NAMES = 0,

        EA_IUNKNOWN = 1,
    }


    /// <summary>
    /// Pack = 8 so the VARIANT in varValue is 8-byte aligned after the int and the BSTR pointer.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct __MIDL___MIDL_itf_Visavis_0002_0215_0003
    {

        public int lPropID;

        /// <summary>
        /// Marshalled as a BSTR, allocated by the marshaller when sent and converted to a managed
        /// string when received.
        /// </summary>
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string bstrName;

        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        public object varValue;

        /// <summary>
        /// Signed one-byte flag; a native byte above 127 reads as a negative number here.
        /// </summary>
        public sbyte bInherated;

        /// <summary>
        /// Another signed one-byte flag, packed after bInherated.
        /// </summary>
        public sbyte bTopProp;
    }


    /// <summary>
    /// Codes 0 to 6, with dtUnknown at 6.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0002_0215_0004
    {

        dtMnemo = 0,

        dtJournal = 1,

        dtTrend = 2,

        dtReport = 3,

        dtOther = 4,

        dtLogic = 5,

        dtUnknown = 6,
    }


    /// <summary>
    /// Nine codes from 0 to 8, compared on the native side as integers.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0002_0215_0006
    {

        msltComputer = 0,

        msltOPC = 1,

        msltFB = 2,

        msltControllerModules = 3,

        msltDB = 4,

        msltCountControllers = 5,

        msltCountObjectCallInstances = 6,

        mslt1CConnections = 7,

        msltMaxComputer = 8,
    }


    /// <summary>
    /// Thirteen codes from 0 to 12; only the integer value crosses the boundary.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0002_0215_0007
    {

        ptDirect = 0,

        ptInherated = 1,

        ptTreeItem = 2,

        ptFolder = 3,

        ptFB = 4,

        ptArchive = 5,

        ptCycle = 6,

        ptComputer = 7,

        ptRTController = 8,

        ptRTTaskHost = 9,

        ptController = 10,

        ptInstanceObject = 11,

        ptTemplateObject = 12,
    }


    /// <summary>
    /// dtType travels as the integer of EDocType, followed by two BSTRs and two ints in declaration
    /// order.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct __MIDL___MIDL_itf_Visavis_0002_0260_0001
    {

        [global::System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.EDocType")]
        public EDocType dtType;

        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string bstrDocKey;

        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string bstrDocName;

        /// <summary>
        /// Stored as a 32-bit int rather than bool, so any non-zero value is kept as it is instead
        /// of being normalised.
        /// </summary>
        public int bDocExists;

        public int lCallType;
    }


    /// <summary>
    /// Same values as __MIDL___MIDL_itf_Visavis_0001_0126_0003.
    /// </summary>
    public enum ssScanOrient
    {

        SO_UP = 0,

        SO_DOWN = 1,
    }


    /// <summary>
    /// Same values as __MIDL___MIDL_itf_Visavis_0001_0126_0002.
    /// </summary>
    public enum ssScanPos
    {

        SP_IN = 0,

        SP_OUT = 1,
    }


    /// <summary>
    /// Eight 4-byte fields under Pack = 4. cbStruct is commonly set to the struct's native size,
    /// which Marshal.SizeOf&lt;tagBIND_OPTS2&gt;() computes.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
    public struct tagBIND_OPTS2
    {

        public uint cbStruct;

        public uint grfFlags;

        public uint grfMode;

        public uint dwTickCountDeadline;

        public uint dwTrackFlags;

        public uint dwClassContext;

        public uint locale;

        /// <summary>
        /// Raw pointer, typically to a _COSERVERINFO; it is not marshalled, so the caller owns the
        /// pointed memory.
        /// </summary>
        [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr pServerInfo;
    }


    /// <summary>
    /// Window message record in declaration order; the nested tagPOINT follows Time inline as two
    /// ints.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
    public struct tagMSG
    {

        /// <summary>
        /// Raw window handle left as an IntPtr, so no conversion is applied.
        /// </summary>
        [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
        [global::System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.wireHWND")]
        public System.IntPtr HWnd;

        public uint message;

        /// <summary>
        /// Declared as a 32-bit uint here, so it crosses as 4 bytes.
        /// </summary>
        [global::System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.UINT_PTR")]
        public uint wParam;

        /// <summary>
        /// Declared as a 32-bit int here, so it also crosses as 4 bytes.
        /// </summary>
        [global::System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.LONG_PTR")]
        public int lParam;

        public uint Time;

        public tagPOINT pt;
    }


    /// <summary>
    /// Three raw pointer fields that the marshaller does not follow. Reading the values means
    /// walking native memory with Marshal calls, using dwCount as the number of entries.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
    public struct tagOPCHDA_ITEM
    {

        public uint hClient;

        public uint haAggregate;

        /// <summary>
        /// Element count for the three arrays below; it must match what the pointers reference.
        /// </summary>
        public uint dwCount;

        /// <summary>
        /// Raw address of a timestamp array, read in steps of 8 bytes, the size of _FILETIME.
        /// </summary>
        [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr pftTimeStamps;

        [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr pdwQualities;

        /// <summary>
        /// Raw address of a VARIANT array; Marshal.GetObjectsForNativeVariants can convert dwCount
        /// entries of it.
        /// </summary>
        [global::System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr pvDataValues;
    }


    /// <summary>
    /// Holds a time both as text and as a _FILETIME. bString is the flag that chooses between the
    /// two.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct tagOPCHDA_TIME
    {

        /// <summary>
        /// Int flag rather than bool; a non-zero value marks szTime as the form in use.
        /// </summary>
        public int bString;

        /// <summary>
        /// UTF-16 pointer created by the marshaller from the managed string.
        /// </summary>
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string szTime;

        public _FILETIME ftTime;
    }


    /// <summary>
    /// Two 32-bit coordinates in x then y order, 8 bytes in total.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct tagPOINT
    {

        public int x;

        public int y;
    }


    /// <summary>
    /// Four 32-bit edges in left, top, right, bottom order, 16 bytes in total.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct tagRECT
    {

        public int left;

        public int top;

        public int Right;

        public int bottom;
    }


    /// <summary>
    /// Pack = 8 lets the 64-bit cbSize align to 8 bytes. Changing the field order or the packing
    /// moves the offsets native code reads.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct tagSTATSTG
    {

        /// <summary>
        /// When this struct is received from native code, the marshaller converts the UTF-16 name
        /// into a managed string.
        /// </summary>
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pwcsName;

        public uint Type;

        /// <summary>
        /// Size as an unsigned 64-bit value wrapped in _ULARGE_INTEGER.
        /// </summary>
        public _ULARGE_INTEGER cbSize;

        /// <summary>
        /// The three time fields follow in modification, creation and access order, each an inline
        /// _FILETIME.
        /// </summary>
        public _FILETIME mtime;

        public _FILETIME ctime;

        public _FILETIME atime;

        public uint grfMode;

        public uint grfLocksSupported;

        /// <summary>
        /// GUID copied inline as 16 bytes.
        /// </summary>
        public System.Guid clsid;

        public uint grfStateBits;

        public uint reserved;
    }


    /// <summary>
    /// As with ValueTypeDlgClass, `new taskClass()` creates the COM object registered under this
    /// GUID, and each extern member forwards to it.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("5CAC387D-B056-44D4-9172-A5C8C192F7BF")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(2)))]
    public class taskClass : ITask, task
    {

        /// <summary>
        /// pUnkTarget is passed as a bare IUnknown pointer; the bool result comes back as a COM
        /// boolean.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool Execute([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkTarget);

        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetBoolImitation();

        /// <summary>
        /// lMin and lMax are doubles even though lImitType is an int; dwPeriod is unsigned 32-bit.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(6)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetImitation([global::System.Runtime.InteropServices.InAttribute()] int lImitType, [global::System.Runtime.InteropServices.InAttribute()] uint dwPeriod, [global::System.Runtime.InteropServices.InAttribute()] double lMin, [global::System.Runtime.InteropServices.InAttribute()] double lMax);

        /// <summary>
        /// newVal is marshalled as a VARIANT. dtTime is passed as the default DateTime conversion,
        /// an OLE date double, so precision below that format is lost.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(7)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void put_AssignValueEx([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object newVal, System.DateTime dtTime, uint dwValidity);

        /// <summary>
        /// Each get and set converts between a managed object and a VARIANT. The accessors carry no
        /// DispId, so dispatch lookup falls back to the member name.
        /// </summary>
        public virtual extern object NextAssignValue
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            // [param: In] copies the VARIANT to native code only; nothing is copied back.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// Each get and set converts between a managed string and a BSTR, with the marshaller
        /// allocating and freeing the native copy.
        /// </summary>
        public virtual extern string PinName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
