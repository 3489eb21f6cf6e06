/*
 * Declares managed COM classes for six components (RTPoutClass, RTStatusBarClass, TreeClass,
 * SimpleOleContainerClass, SaveLoadContextClass and ProxyManagerClass), plus enums and sequential
 * structs used alongside them. None of the classes holds managed state. Every member is extern
 * with InternalCall, so constructing one with new asks COM to create the coclass with the class
 * Guid. Each call is then routed by the runtime's interop layer to the matching member of an
 * implemented interface on that object. MarshalAs attributes fix the native form of each argument,
 * and failing HRESULTs surface as exceptions because no member uses PreserveSig.
 */
namespace SelbeLiaLib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using static AlvaVio.Library.Interop.COM;

	/// <summary>
	/// Wrapper class for COM component RTPout (A6590624-D3E5-11D3-AA8C-00504E05B4C7)
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComSourceInterfacesAttribute("SelbeLiaLib._IPinDataEvents\0\0")]
	[System.Runtime.InteropServices.Guid("A6590624-D3E5-11D3-AA8C-00504E05B4C7")]
	[System.Runtime.InteropServices.TypeLibType((short) 2)]
	public class RTPoutClass: IPin, RTPout, _IPinDataEvents_Event, IPoutConnect, IPoutControl, IPinInternal, IPinDataTransfer
	{
		/// <summary>
		/// Adding the first handler makes the runtime look up the connection point for the source
		/// interface named in ComSourceInterfaces (a NUL-separated, double-NUL-terminated list) and
		/// advise a sink. Removing the handlers unadvises it.
		/// </summary>
		public virtual extern event _IPinDataEvents_PinDataChangedEventHandler PinDataChanged;

		/// <summary>
		/// pDispIn is marshaled as an IDispatch pointer, so the argument must be a COM object or a
		/// COM-visible managed object. Both results arrive as raw int out values rather than
		/// marshaled booleans, so converting them is left to the caller.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void CanConnect(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDispIn, 
			out	int pbCan, 
			out	int pbSafe);

		/// <summary>
		/// Returns a 16-bit value taken from the component's retval. If the component reports a
		/// failing HRESULT, a COMException is thrown and no value is returned.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern short Connect(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDispIn);

		/// <summary>
		/// Identifies the peer by an IDispatch reference, whereas DisconnectByString identifies it
		/// by a BSTR.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void Disconnect([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDispPin);

		/// <summary>
		/// The string is sent as a BSTR that the marshaler allocates for the call and frees
		/// afterwards, so the component must copy it if it keeps it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ConnectByString([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPin);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void DisconnectByString([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPin);

		/// <summary>
		/// newVal crosses as a bare IUnknown, so any COM object passes the managed side and type
		/// checking happens only inside the component. dwAlarmID is unsigned, so a negative int
		/// needs an explicit cast.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetAlarmManager([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object newVal, [System.Runtime.InteropServices.In] uint dwAlarmID);

		/// <summary>
		/// Uses LPWStr, not BStr as ConnectByString does. The marshaler passes a NUL-terminated
		/// UTF-16 buffer with no length prefix, so a name containing an embedded NUL arrives cut
		/// short at that character.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetName([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszName);

		/// <summary>
		/// vtValue is a plain int with no enum, so the managed side accepts any value and range
		/// checking is the component's job.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetValueType([System.Runtime.InteropServices.In] int vtValue);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetHost([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDispHost);

		/// <summary>
		/// The object is converted to a VARIANT and passed by pointer, so it must have a VARIANT
		/// form: a boxed int becomes VT_I4, a string becomes VT_BSTR and null becomes VT_EMPTY.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetValue([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvarValue);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetValidity([System.Runtime.InteropServices.In] uint dwValidity);

		/// <summary>
		/// Takes the time as a _FILETIME by value, while the TimeStamp property reads it back as a
		/// DateTime marshaled from a COM DATE. The two use different encodings.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetTimeStamp([System.Runtime.InteropServices.In] _FILETIME fTime);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetID([System.Runtime.InteropServices.In] int nID);

		/// <summary>
		/// Declared void with no out parameter, so the caller gets no flag back. The only
		/// observable outcomes are a normal return or an exception for a failing HRESULT.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void IsDataChanged();

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ClearChangedFlag();

		/// <summary>
		/// A non-null IUnknown returned here is wrapped in a runtime callable wrapper, and a null
		/// pointer becomes null. The wrapper keeps a COM reference until it is collected or
		/// released with Marshal.ReleaseComObject.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void GetFB([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppUnkFB);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void GetTimeStamp(out _FILETIME pfTime);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void RemoveConnections();

		/// <summary>
		/// Returns value, timestamp and validity in one call, instead of three separate reads of
		/// the Value, TimeStamp and Validity properties. The value comes back as a VARIANT
		/// converted to object, for example VT_R8 to a boxed double.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void get_Data(
						[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvarValue, 
			out	_FILETIME	 pfTime, 
			out	uint	 pdwValidity);

		/// <summary>
		/// Has the same parameter shape, an IUnknown plus an unsigned 32-bit handle, that
		/// GetArchive hands back through its two out parameters.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetArchive(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object newVal, 
						[System.Runtime.InteropServices.In] uint hServer);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ReInit();

		/// <summary>
		/// Both words are unsigned 32-bit, so hex constants above 0x7FFFFFFF, such as 0x80000000,
		/// fit without an unchecked cast.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetFlags(
						[System.Runtime.InteropServices.In] uint dwMask, 
						[System.Runtime.InteropServices.In] uint dwFlags);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void GetArchive(
						[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object pArchive, 
			out	uint phServer);

		/// <summary>
		/// The parameter names, including the spelling dwValidaty, do not affect the COM call; only
		/// the order and types of the arguments do. pvarVal is passed as a pointer to a VARIANT
		/// built from the object.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void Receive(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvarVal, 
						[System.Runtime.InteropServices.In] _FILETIME ftTimeStamp, 
						[System.Runtime.InteropServices.In] uint dwValidaty, 
						[System.Runtime.InteropServices.In] int lFlags);

		/// <summary>
		/// Push, Request and TransferRequest each take a single int lWave and return nothing, so
		/// any result reaches the caller only as an exception on a failing HRESULT.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void Push([System.Runtime.InteropServices.In] int lWave);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void Request([System.Runtime.InteropServices.In] int lWave);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void TransferRequest([System.Runtime.InteropServices.In] int lWave);

		/// <summary>
		/// Read-only here. SetName is the only member on this class that writes a name, and it
		/// sends LPWStr, while this getter receives a BSTR.
		/// </summary>
		public virtual extern string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		public virtual extern object Host
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		public virtual extern object Value
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		/// <summary>
		/// A DateTime without MarshalAs is marshaled from a COM DATE, a double counting days. It
		/// carries less precision than the 100-nanosecond ticks of a FILETIME, so use GetTimeStamp
		/// or get_Data when the exact time matters.
		/// </summary>
		public virtual extern DateTime TimeStamp
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		public virtual extern uint Validity
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// A null BSTR from the component comes back as a null string, not an empty one, so check
		/// for both.
		/// </summary>
		public virtual extern string InvalidityReason
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		public virtual extern int ValueType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		public virtual extern int Id
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Returned as a 16-bit short, the same type get_Connection takes as its index.
		/// </summary>
		public virtual extern short ConnectionCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Exposed as a plain method rather than an indexed property. The returned object is an
		/// IDispatch reference typed as object, so use a cast or dynamic to reach its members.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object get_Connection([In] short iConIdx);

		/// <summary>
		/// The limit properties are VARIANT-typed in both directions. Setting a boxed int sends
		/// VT_I4 and a boxed double sends VT_R8, and the component decides which types it accepts.
		/// </summary>
		public virtual extern object MaxError
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Struct)]
			set;
		}

		public virtual extern object MinWarning
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Struct)]
			set;
		}

		public virtual extern object MaxWarning
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Struct)]
			set;
		}

		public virtual extern object MinError
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Struct)]
			set;
		}

		public virtual extern object MaxSpeed
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Struct)]
			set;
		}

		public virtual extern object Deadband
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Struct)]
			set;
		}

		/// <summary>
		/// A plain int in both directions, with no enum or range check on the managed side.
		/// </summary>
		public virtual extern int IntervalIndex
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		public virtual extern uint AlarmID
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Has a setter only, so code that reads it does not compile, and the value cannot be read
		/// back through this class.
		/// </summary>
		public virtual extern int ObjectStateId
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// Readable and writable as a plain int. Any bit meaning is defined by the component, not
		/// here.
		/// </summary>
		public virtual extern int NotifyEvents
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
	}

	/// <summary>
	/// Wrapper class for COM component RTStatusBar (E5ACC7AF-8F81-42CB-A050-4AD249306217)
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.Guid("E5ACC7AF-8F81-42CB-A050-4AD249306217")]
	[System.Runtime.InteropServices.TypeLibType((short) 2)]
	public class RTStatusBarClass: IRTStatusBar, RTStatusBar
	{
		/// <summary>
		/// nPane picks the pane by integer. The text is copied into a temporary NUL-terminated
		/// UTF-16 buffer that lives only for the duration of the call.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetText([System.Runtime.InteropServices.In] int nPane, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszText);

		/// <summary>
		/// The colors use the stdole OLE_COLOR alias as uint, which is COLORREF-style 0x00BBGGRR:
		/// pure red is 0x000000FF and pure blue is 0x00FF0000. Convert System.Drawing colors with
		/// ColorTranslator.ToOle rather than ToArgb.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetStyle([System.Runtime.InteropServices.In] int nPane, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.ComAliasName("stdole.OLE_COLOR")] uint crTextForeground, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.ComAliasName("stdole.OLE_COLOR")] uint crTextBackground);

		/// <summary>
		/// Width and pane index are both plain ints; units and valid range are defined by the
		/// component.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetWidth([System.Runtime.InteropServices.In] int nPane, [System.Runtime.InteropServices.In] int nWidth);

		/// <summary>
		/// The time is passed as text, not as a DateTime or FILETIME, so the caller formats it. All
		/// three arguments are LPWStr buffers.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetTextEx([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszTime, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszSource, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszText);
	}

	/// <summary>
	/// Wrapper class for COM component Tree (DC72FE36-D585-11D2-95C4-000000000000)
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.Guid("DC72FE36-D585-11D2-95C4-000000000000")]
	[System.Runtime.InteropServices.TypeLibType((short) 2)]
	public class TreeClass: ITree, Tree
	{
		/// <summary>
		/// Looks up an item by BSTR name and returns an IDispatch reference typed as object. The
		/// DispId values on this class fix the dispatch IDs used for late-bound calls, so they must
		/// keep matching the component.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(6)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object Item(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrItemName);

		/// <summary>
		/// bCreateConnectionScripts is a raw int, not bool: the value passed is exactly what the
		/// component sees. bool parameters elsewhere in this class are marshaled as VARIANT_BOOL
		/// instead.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(10)]
		public virtual extern void DeleteItem(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, 
						[System.Runtime.InteropServices.In] int bCreateConnectionScripts);

		/// <summary>
		/// The EParentType enum crosses as its underlying integer. The result is marshaled as an
		/// interface pointer and returned as TreeItem, so a cast is not needed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(11)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern TreeItem get_Parent(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.ComAliasName("SelbeLiaLib.EParentType")] EParentType ptType, 
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pItem);

		/// <summary>
		/// Declared void with no out value, so the caller observes only success or an exception.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(14)]
		public virtual extern void IsDirty();

		/// <summary>
		/// Both names are BSTRs freed after the call, so the component cannot keep pointers to
		/// them.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(16)]
		public virtual extern void LoadItemFromTempStorage(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLongName, 
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrStorageName);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(17)]
		public virtual extern void RenameCurrentItem(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrNewName, 
						[System.Runtime.InteropServices.In] int bCreateScript);

		/// <summary>
		/// Returns a raw 16-bit value rather than bool, so no VARIANT_BOOL conversion is applied
		/// and the caller reads the number as is.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(18)]
		public virtual extern short __IsActive([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);

		/// <summary>
		/// Looks up by integer ID instead of the BSTR name used by Item, and also returns an
		/// IDispatch reference typed as object.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(19)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object ItemByID([System.Runtime.InteropServices.In] int lID);

		/// <summary>
		/// bUp and bCreateUndo are raw ints passed through unchanged, unlike the bool parameters of
		/// SetBadItem and IsItemVisible.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(21)]
		public virtual extern void ChangeItemOrder(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, 
						[System.Runtime.InteropServices.In] int bUp, 
						[System.Runtime.InteropServices.In] int bCreateUndo);

		/// <summary>
		/// A bool in a COM interop signature defaults to VARIANT_BOOL, so true crosses as -1 and
		/// false as 0.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(22)]
		public virtual extern void SetBadItem(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkItem, 
						[System.Runtime.InteropServices.In] bool bBad);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(24)]
		public virtual extern void DeleteSelectedItems();

		/// <summary>
		/// The new order is carried in a single BSTR, bstrOrder, whose format is defined by the
		/// component. bReverse crosses as VARIANT_BOOL.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(25)]
		public virtual extern void ChangeItemChildsOrder(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrParentItem, 
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrOrder, 
						[System.Runtime.InteropServices.In] bool bReverse);

		/// <summary>
		/// The bool return is converted from VARIANT_BOOL, where any nonzero value becomes true.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(26)]
		public virtual extern bool IsItemVisible(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkItem, 
						[System.Runtime.InteropServices.In] bool bUseItemSettings);

		/// <summary>
		/// Read-only. Root and CurrentItem both return ITreeObject marshaled as an interface
		/// pointer, while Item and ItemByID return late-bound IDispatch objects.
		/// </summary>
		public virtual extern ITreeObject Root
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Settable, so assigning a new ITreeObject passes that interface pointer to the component.
		/// </summary>
		public virtual extern ITreeObject CurrentItem
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Interface)]
			set;
		}

		/// <summary>
		/// Read-only bool, converted from VARIANT_BOOL.
		/// </summary>
		public virtual extern bool IsSystem
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	/// <summary>
	/// Wrapper class for COM component SimpleOleContainer (A37AC340-1A89-4994-B6D4-9DA1CE3D6148)
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.Guid("A37AC340-1A89-4994-B6D4-9DA1CE3D6148")]
	[System.Runtime.InteropServices.TypeLibType((short) 2)]
	public class SimpleOleContainerClass: IOleContainer, SimpleOleContainer
	{
		/// <summary>
		/// Follows the standard IParseDisplayName contract: pchEaten receives how many characters
		/// of pszDisplayName were consumed, and ppmkOut receives the resulting moniker. For
		/// example, a fully parsed 12-character name yields 12.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ParseDisplayName([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IBindCtx pbc, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszDisplayName, out uint pchEaten, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out IMoniker ppmkOut);

		/// <summary>
		/// grfFlags uses the standard OLECONTF bits. The resulting IEnumUnknown yields IUnknown
		/// references to the contained objects.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void EnumObjects([System.Runtime.InteropServices.In] uint grfFlags, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out IEnumUnknown ppenum);

		/// <summary>
		/// Under the standard IOleContainer contract, a nonzero fLock keeps the container running
		/// and zero releases that lock, so each lock call should be matched by an unlock.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void LockContainer([System.Runtime.InteropServices.In] int fLock);
	}

	/// <summary>
	/// Wrapper class for COM component SaveLoadContext (84A3BDCF-DC0E-41E1-8B1F-D4F0CF61912C)
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.ComConversionLossAttribute()]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.Guid("84A3BDCF-DC0E-41E1-8B1F-D4F0CF61912C")]
	[System.Runtime.InteropServices.TypeLibType((short) 2)]
	public class SaveLoadContextClass: ISaveLoadContext, SaveLoadContext
	{
		/// <summary>
		/// Every member of this class except ReInit takes the (guidNamespace, dwKey) pair first,
		/// and all but ReInit and GetIntegerLinks also take lID. An entry is addressed by that
		/// triple, and the Guid is passed by value as a 16-byte struct.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void AddIntegerID([System.Runtime.InteropServices.In] System.Guid guidNamespace, [System.Runtime.InteropServices.In] uint dwKey, [System.Runtime.InteropServices.In] int lID, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varValue, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object varData);

		/// <summary>
		/// The mapped ID comes back through plNewID for the same (guidNamespace, dwKey, lID) triple
		/// used by AddIntegerID and RedirectIntegerLink.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ResolveIntegerID([System.Runtime.InteropServices.In] System.Guid guidNamespace, [System.Runtime.InteropServices.In] uint dwKey, [System.Runtime.InteropServices.In] int lID, out int plNewID);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ReInit();

		/// <summary>
		/// Void with no out value: a missing link can only be reported by a failing HRESULT, which
		/// becomes an exception.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void LinkExists([System.Runtime.InteropServices.In] System.Guid guidNamespace, [System.Runtime.InteropServices.In] uint dwKey, [System.Runtime.InteropServices.In] int lID);

		/// <summary>
		/// ppnIDs and ppvarValues are raw addresses passed by value, so [Out] changes nothing. The
		/// marshaler neither allocates nor frees what they point to, leaving the caller responsible
		/// for that storage and for reading what the component writes there, together with the
		/// count returned in pdwCount.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void GetIntegerLinks([System.Runtime.InteropServices.In] System.Guid guidNamespace, [System.Runtime.InteropServices.In] uint dwKey, out uint pdwCount, [System.Runtime.InteropServices.Out] System.IntPtr ppnIDs, [System.Runtime.InteropServices.Out] System.IntPtr ppvarValues);

		/// <summary>
		/// Takes the same triple as AddIntegerID plus lNewID, the value that ResolveIntegerID
		/// returns as plNewID.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void RedirectIntegerLink([System.Runtime.InteropServices.In] System.Guid guidNamespace, [System.Runtime.InteropServices.In] uint dwKey, [System.Runtime.InteropServices.In] int lID, [System.Runtime.InteropServices.In] int lNewID);

		/// <summary>
		/// The stored data comes back as a VARIANT converted to object, for example VT_BSTR to
		/// string and VT_EMPTY to null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
		public virtual extern object GetData([System.Runtime.InteropServices.In] System.Guid guidNamespace, [System.Runtime.InteropServices.In] uint dwKey, [System.Runtime.InteropServices.In] int lID);
	}

	/// <summary>
	/// Wrapper class for COM component ProxyManager (81B5B877-5F9F-4D4A-8C4D-A0FC11D81DCC)
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComSourceInterfacesAttribute("SelbeLiaLib._IGroupDataTransferEvents\0\0")]
	[System.Runtime.InteropServices.Guid("81B5B877-5F9F-4D4A-8C4D-A0FC11D81DCC")]
	[System.Runtime.InteropServices.TypeLibType((short) 2)]
	public class ProxyManagerClass: IMSProxyManager, ProxyManager, _IGroupDataTransferEvents_Event, IGroupDataTransfer
	{
		/// <summary>
		/// All six events belong to _IGroupDataTransferEvents. Subscribing to any of them makes the
		/// runtime advise a single sink on that connection point, and the sink dispatches each
		/// callback to the matching handler.
		/// </summary>
		public virtual extern event _IGroupDataTransferEvents_OnConnectEventHandler OnConnect;
		public virtual extern event _IGroupDataTransferEvents_OnDisconnectEventHandler OnDisconnect;
		public virtual extern event _IGroupDataTransferEvents_OnSendErrorEventHandler OnSendError;
		public virtual extern event _IGroupDataTransferEvents_OnGeneralErrorEventHandler OnGeneralError;
		public virtual extern event _IGroupDataTransferEvents_OnSendSuccessEventHandler OnSendSuccess;
		public virtual extern event _IGroupDataTransferEvents_OnDataReceivedEventHandler OnDataReceived;

		/// <summary>
		/// sPinType is 16-bit. pnIndex returns an int index of the same type that GetPin and
		/// RemovePin accept, and FindPin takes the same nID/nSourceID pair and also returns an int
		/// index.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(1)]
		public virtual extern void AddPin([System.Runtime.InteropServices.In] System.Int16 sPinType, [System.Runtime.InteropServices.In] int nID, [System.Runtime.InteropServices.In] int nSourceID, out int pnIndex);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(2)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object GetPin([System.Runtime.InteropServices.In] int nIndex);

		/// <summary>
		/// The scan manager crosses as a bare IUnknown, so any COM object passes the managed side.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(3)]
		public virtual extern void SetScanManager([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkSM);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(4)]
		public virtual extern void ReceiveData([System.Runtime.InteropServices.In] int lFlags);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(6)]
		public virtual extern void DisconnectPins();

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(8)]
		public virtual extern void RemovePin([System.Runtime.InteropServices.In] int nIndex);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(9)]
		public virtual extern void FindPin([System.Runtime.InteropServices.In] int nID, [System.Runtime.InteropServices.In] int nSourceID, out int pnIndex);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(14)]
		public virtual extern void ReceivePoutValues();

		/// <summary>
		/// The EScanManagerCommand enum crosses as its underlying integer, and bstrParam is a BSTR
		/// freed after the call.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispId(18)]
		public virtual extern void ExecuteCommand([System.Runtime.InteropServices.In] EScanManagerCommand nCommand, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrParam);

		/// <summary>
		/// Each ref int, ref uint and ref _FILETIME argument hands over the address of the caller's
		/// variable. If the component reads dwCount entries from those addresses, pass ref to
		/// element 0 of arrays with at least dwCount items, for example dwCount 4 with ref ids[0]
		/// where ids.Length &gt;= 4.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void Receive(
						[System.Runtime.InteropServices.In] uint dwCount, 
						[System.Runtime.InteropServices.In] ref int pnClientIDs, 
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvValues, 
						[System.Runtime.InteropServices.In] ref _FILETIME pftTimeStamps, 
						[System.Runtime.InteropServices.In] ref uint pdwQualities, 
						[System.Runtime.InteropServices.In] int lWave);

		/// <summary>
		/// pUnk is a bare IUnknown and bDual is a raw int. Disconnect takes the same int flag.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void Connect(
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnk, 
						[System.Runtime.InteropServices.In] int bDual);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void Disconnect([System.Runtime.InteropServices.In] int bDual);

		/// <summary>
		/// Void with no out value, so connection state is visible only through success or an
		/// exception.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void IsConnected();

		/// <summary>
		/// Three parallel ref int arguments, each passing the address of the caller's int, share
		/// the single count dwCount.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetPinSpace(
						[System.Runtime.InteropServices.In] uint dwCount, 
						[System.Runtime.InteropServices.In] ref int pnClientIDs, 
						[System.Runtime.InteropServices.In] ref int pnIDs, 
						[System.Runtime.InteropServices.In] ref int pnSourceIDs);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void Push([System.Runtime.InteropServices.In] int lFlags);

		/// <summary>
		/// Takes no arguments, so it acts on whatever state the component already holds.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SendPinSpace();

		/// <summary>
		/// pbNeedData is marked In only, so nothing the component writes to it is guaranteed to be
		/// copied back.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void TransferRequest(
						[System.Runtime.InteropServices.In] uint dwCount, 
						[System.Runtime.InteropServices.In] ref int pnClientIDs, 
						[System.Runtime.InteropServices.In] ref int pbNeedData);

		/// <summary>
		/// ppvValues is a raw address passed by value. The ComAliasName records the native type,
		/// but the marshaler does no conversion or freeing, so the caller owns the memory involved.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void GetItemsData(
						[System.Runtime.InteropServices.In] uint dwCount, 
						[System.Runtime.InteropServices.In] ref int pnClientIDs, 
						[System.Runtime.InteropServices.Out, System.Runtime.InteropServices.ComAliasName("SelbeLiaLib.PROXY_ITEM_DATA")] System.IntPtr ppvValues);

		/// <summary>
		/// Combines the three ID arrays of SetPinSpace with the values, timestamps and qualities of
		/// Receive under one count. The final argument is an int named Flags.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ReceiveEx(
						[System.Runtime.InteropServices.In] uint dwCount, 
						[System.Runtime.InteropServices.In] ref int pnClientIDs, 
						[System.Runtime.InteropServices.In] ref int pnIDs, 
						[System.Runtime.InteropServices.In] ref int pnSourceIDs, 
						[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvValues, 
						[System.Runtime.InteropServices.In] ref _FILETIME pftTimeStamps, 
						[System.Runtime.InteropServices.In] ref uint pdwQualities, 
						[System.Runtime.InteropServices.In] int Flags);

		/// <summary>
		/// Readable and writable as a BSTR, unlike RTPoutClass.Name, which has no setter.
		/// </summary>
		public virtual extern string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// DirectReceive, PingTimeout and Mode are plain ints in both directions; their units and
		/// valid values are defined by the component.
		/// </summary>
		public virtual extern int DirectReceive
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		public virtual extern int PingTimeout
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		public virtual extern int Mode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
	}

	/// <summary>
	/// Таймаут операции записи
	/// </summary>
	public enum TMode
	{
		/// <summary>
		/// Писать прямо сразу, одним сообщением
		/// </summary>
		tmDIRECT = 0,
		/// <summary>
		/// Explicit values keep each member's number fixed if members are reordered, which matters
		/// because the enum is stored and passed as its integer.
		/// </summary>
		tmSCANS = 1,
		TInvokeOnly = 2,
		tmByRequestTransferData = 3,
		tmSynch = 4,
	}

	/// <summary>
	/// Режим перерисовки
	/// </summary>
	public enum RedrawKindEnum
	{
		/// <summary>
		/// Быстрая перерисовка без настройки качества.
		/// </summary>
		RKE_QuickRedraw = 0,
		/// <summary>
		/// Перерисовка по изменению
		/// </summary>
		RKE_OnChangeRedraw = 1,
		/// <summary>
		/// Циклическая перерисовка
		/// </summary>
		RKE_CycleRedraw = 2,
		/// <summary>
		/// Перериосвка с периодом
		/// </summary>
		RKE_PeriodRedraw = 3,
		/// <summary>
		/// Мигание
		/// </summary>
		RKE_BlinkRedraw = 4,
		/// <summary>
		/// Нет перерисовки.
		/// </summary>
		RKE_NoneRedraw = 5,
		/// <summary>
		/// Мигание переменной
		/// </summary>
		RKE_CustomBlinkRedraw = 6,
	}

	/// <summary>
	/// Тип переодичности
	/// </summary>
	public enum RepeatType
	{
		/// <summary>
		/// Без повторения
		/// </summary>
		RT_NONE = 0,
		/// <summary>
		/// По дате месяца
		/// </summary>
		RT_MONTH = 1,
		/// <summary>
		/// По недели
		/// </summary>
		RT_WEEK = 2,
		/// <summary>
		/// По дням
		/// </summary>
		RT_DAY = 3,
		/// <summary>
		/// По рабочему циклу
		/// </summary>
		RT_WORK = 4,
		/// <summary>
		/// По часам
		/// </summary>
		RT_HOUR = 5,
		/// <summary>
		/// Отложенный тиреггер сработал
		/// </summary>
		RT_NOT_REPEAT = 6,
	}

	/// <summary>
	/// Описатель Target пина, используемый прокси-менеджером.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=8)]
	public struct TARGET_PIN_DEF
	{
		/// <summary>
		/// Идентификатор.
		/// </summary>
		public int lID;
		/// <summary>
		/// Значение пина.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
		public object varValue;
		/// <summary>
		/// Достоверность.
		/// </summary>
		public uint dwValidity;
		/// <summary>
		/// Отметка времени
		/// </summary>
		public _FILETIME ftTime;
	}

	/// <summary>
	/// Описатель пина.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
	public struct TARGET_PIN_ID
	{
		/// <summary>
		/// Идентификатор проекта.
		/// </summary>
		public int lItemID;
		/// <summary>
		/// Индекс пина.
		/// </summary>
		public int lIndexInItem;
		/// <summary>
		/// Тип .
		/// </summary>
		[System.Runtime.InteropServices.ComAliasName("SelbeLiaLib.PinTypes")]
		public PinTypes pt;
	}

	/// <summary>
	/// Описатель id для пинов проекта.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=8)]
	public struct TARGET_PIN_ID_STATE
	{
		/// <summary>
		/// With Sequential layout and Pack=8, this 8-byte field sits at offset 0, so lItemID
		/// follows at offset 8 and lIndexInItem at 12. That layout differs from TARGET_PIN_ID
		/// (Pack=4, no StateID), so the two structs are not interchangeable in memory.
		/// </summary>
		public long StateID;
		/// <summary>
		/// Глобальный идентификатор проекта.
		/// </summary>
		public int lItemID;
		/// <summary>
		/// Индекс пина.
		/// </summary>
		public int lIndexInItem;
		/// <summary>
		/// Тип .
		/// </summary>
		[System.Runtime.InteropServices.ComAliasName("SelbeLiaLib.PinTypes")]
		public PinTypes pt;
		/// <summary>
		/// Тип пина в проекте.
		/// </summary>
		public EItemPinType ItemPinType;
	}

	/// <summary>
	/// Описатель права, которое определяется объектом системы, которая не использует в 
	/// своей деятельности механизм прав, определяемый прокси-менеджером.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
	public struct RIGHT_DEF
	{
		/// <summary>
		/// Уникальный идентификатор категории.
		/// </summary>
		public System.Guid guidCategory;
		/// <summary>
		/// Название категории.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
		public string szCategory;
		/// <summary>
		/// Флаги категори.
		/// </summary>
		public uint dwCategoryFlags;
		/// <summary>
		/// Уникальный идентификатор права.
		/// </summary>
		public System.Guid guidRight;
		/// <summary>
		/// Название права.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
		public string szRight;
		/// <summary>
		/// Флаги права.
		/// </summary>
		public uint dwRightFlags;
		/// <summary>
		/// Уровень прав.
		/// </summary>
		public int lRightLevel;
	}

	/// <summary>
	/// Тип запроса
	/// </summary>
	public enum RequestType
	{
		/// <summary>
		/// Передача
		/// </summary>
		RT_PUSH = 0,
		/// <summary>
		/// Запрос
		/// </summary>
		RT_REQUEST = 1,
	}
}
