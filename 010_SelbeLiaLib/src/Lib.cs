/*
 * Declares the managed side of a COM type library: a creatable COM class, a document interface, an
 * event interface, and a sink that forwards each ControlEvent call to a delegate. It also declares
 * enums and structs whose layout and marshaling attributes fix how values cross to native code.
 * Calls on TaskClass and IDocument go to the native object through the runtime's COM interop,
 * matched by DispId or by declaration order. The sink holds a delegate of the type in the second
 * file and calls it only when it is set.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// Implements the event interface by passing the same dwValidity on to m_ControlEventDelegate.
	/// The constructor is internal, so only code in this assembly can create the sink.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IPoutControlEvents_SinkHelper : _IPoutControlEvents
	{
		/// <summary>
		/// Target of ControlEvent; it starts null, so events that arrive before it is assigned are
		/// dropped without error.
		/// </summary>
		public _IPoutControlEvents_ControlEventEventHandler m_ControlEventDelegate;

		public int m_dwCookie;

		public void ControlEvent(uint dwValidity)
		{
			// Checked on each call, so the delegate can be assigned or cleared between events.
			if (m_ControlEventDelegate != null)
				m_ControlEventDelegate(dwValidity);
		}

		internal _IPoutControlEvents_SinkHelper()
		{
			// Both fields start in their empty state: cookie zero and no delegate attached.
			m_dwCookie = 0;
			m_ControlEventDelegate = null;
		}
	}

	/// <summary>
	/// Marked dual and dispatchable, so callers can reach these methods through the vtable in
	/// declaration order or through IDispatch by DispIds 12 to 14.
	/// </summary>
	[ComImport]
	[Guid("E4EFDF18-D2C8-11D2-95BB-000000000000")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IDocument
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(12)]
		void Close();

		[DispId(13)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Save([In][MarshalAs(UnmanagedType.BStr)] string bstrFileName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(14)]
		void Print([In] int bPrintSetup);
	}

	/// <summary>
	/// Creating this with new makes the runtime instantiate the COM class named by its Guid; the
	/// native object carries out each extern member, not managed code.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[Guid("5CAC387D-B056-44D4-9172-A5C8C192F7BF")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TaskClass : ITask, Task
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool Execute([In][MarshalAs(UnmanagedType.IUnknown)] object pUnkTarget);

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetBoolImitation();

		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetImitation([In] int lImitType, [In] uint dwPeriod, [In] double lMin, [In] double lMax);

		/// <summary>
		/// newVal is marshaled as a VARIANT and passed in one call together with dtTime and
		/// dwValidity.
		/// </summary>
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void put_AssignValueEx([MarshalAs(UnmanagedType.Struct)] object newVal, DateTime dtTime, uint dwValidity);

		/// <summary>
		/// Both accessors pass the value as a VARIANT, so the property can hold any type the native
		/// side accepts.
		/// </summary>
		public virtual extern object NextAssignValue
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Struct)]
			set;
		}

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

	/// <summary>
	/// Declared as IUnknown-based, so native callers reach ControlEvent by its vtable slot;
	/// inserting or reordering members here would shift that slot.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual)]
	[Guid("BB0C7F80-414E-11D4-AC35-F49AAF7A5F10")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface _IPoutControlEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		void ControlEvent([In] uint dwValidity);
	}

	/// <summary>
	/// Members take values from zero in declaration order, here RT_PUSH = 0 and RT_REQUEST = 1;
	/// every enum below follows the same rule, for example PT_NOTHING = 7.
	/// </summary>
	public enum __MIDL___MIDL_itf_Visavis_0001_0078_0001 : int
	{
		RT_PUSH,
		RT_REQUEST
	}

	public enum __MIDL___MIDL_itf_Visavis_0001_0118_0002 : int
	{
		SP_IN,
		SP_OUT
	}

	public enum __MIDL___MIDL_itf_Visavis_0001_0118_0003 : int
	{
		SO_UP,
		SO_DOWN
	}

	public enum __MIDL___MIDL_itf_Visavis_0001_0163_0001 : int
	{
		RKE_QuickRedraw,
		RKE_OnChangeRedraw,
		RKE_CycleRedraw,
		RKE_PeriodRedraw,
		RKE_BlinkRedraw,
		RKE_NoneRedraw,
		RKE_CustomBlinkRedraw
	}

	public enum __MIDL___MIDL_itf_Visavis_0002_0167_0001 : int
	{
		PT_PIN,
		PT_POUT,
		PT_PINGROUP,
		PT_POUTGROUP,
		PT_GROUP,
		PT_EVENT,
		PT_PARSER,
		PT_NOTHING
	}

	public enum __MIDL___MIDL_itf_Visavis_0002_0167_0002 : int
	{
		tmDIRECT,
		tmSCANS
	}

	/// <summary>
	/// With Pack = 8, fields may align on up to eight bytes when marshaled; varValue crosses as a
	/// VARIANT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct __MIDL___MIDL_itf_Visavis_0002_0185_0001
	{
		public int lClientID;

		[MarshalAs(UnmanagedType.Struct)]
		public object varValue;

		public _FILETIME ftTimeStamp;

		public uint dwQuality;
	}

	/// <summary>
	/// With Pack = 4, alignment of these three four-byte-or-smaller fields is capped at four bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct __MIDL___MIDL_itf_Visavis_0002_0187_0001
	{
		public int lItemID;

		public int lIndexInItem;

		[ComAliasName("SelbeLiaLib.PinTypes")]
		public PinTypes pt;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct __MIDL___MIDL_itf_Visavis_0002_0187_0002
	{
		public int lID;

		[MarshalAs(UnmanagedType.Struct)]
		public object varValue;

		public uint dwValidity;

		public _FILETIME ftTime;
	}

	public enum __MIDL___MIDL_itf_Visavis_0002_0208_0001 : int
	{
		RT_NONE,
		RT_MONTH,
		RT_WEEK,
		RT_DAY,
		RT_WORK,
		RT_HOUR,
		RT_NOT_REPEAT
	}

	public enum __MIDL___MIDL_itf_Visavis_0002_0208_0002 : int
	{
		EA_FB_NAMES,
		EA_IUNKNOWN
	}

	/// <summary>
	/// bstrName crosses as a BSTR and varValue as a VARIANT; the two sbyte fields each take one
	/// signed byte.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct __MIDL___MIDL_itf_Visavis_0002_0208_0003
	{
		public int lPropID;

		[MarshalAs(UnmanagedType.BStr)]
		public string bstrName;

		[MarshalAs(UnmanagedType.Struct)]
		public object varValue;

		public sbyte bInherated;

		public sbyte bTopProp;
	}

	public enum __MIDL___MIDL_itf_Visavis_0002_0208_0004 : int
	{
		dtMnemo,
		dtJournal,
		dtTrend,
		dtReport,
		dtOther,
		dtLogic,
		dtUnknown
	}

	public enum __MIDL___MIDL_itf_Visavis_0002_0208_0007 : int
	{
		msltComputer,
		msltOPC,
		msltFB,
		msltControllerModules,
		msltDB,
		msltCountControllers
	}

	public enum __MIDL___MIDL_itf_Visavis_0002_0208_0008 : int
	{
		ptDirect,
		ptInherated,
		ptTreeItem,
		ptFolder,
		ptFB,
		ptArchive,
		ptCycle,
		ptComputer,
		ptRTController,
		ptRTTaskHost,
		ptController
	}

	/// <summary>
	/// Two BSTR fields sit between the type field and two int fields; Pack = 4 caps alignment at
	/// four bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct __MIDL___MIDL_itf_Visavis_0002_0253_0001
	{
		[ComAliasName("SelbeLiaLib.EDocType")]
		public EDocType dtType;

		[MarshalAs(UnmanagedType.BStr)]
		public string bstrDocKey;

		[MarshalAs(UnmanagedType.BStr)]
		public string bstrDocName;

		public int bDocExists;

		public int lCallType;
	}
}
