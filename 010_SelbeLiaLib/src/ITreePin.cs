using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;

namespace SelbeLiaLib
{
	/// <summary>
	/// The tree entry of a pin or pout (the default interface of the Pin and Pout coclasses). It repeats
	/// the ITreeObject members it shares, with the same DispIds, as ITreeItem does; then its connections,
	/// its runtime pins and block, its value type, host and pin type.
	/// </summary>
	[ComImport]
	[Guid("8E8E8B25-4EED-4199-BE79-D69C5A909EA0")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface ITreePin : ITreeObject
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1004)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string get_RelativeName([MarshalAs(UnmanagedType.U4), In] uint dwParentTypeMask);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1008)]
		void SetModifiedFlag();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1009)]
		void ChangeVersion([MarshalAs(UnmanagedType.I4), In] int iDelta);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1010)]
		void ApplyChange([MarshalAs(UnmanagedType.BStr), In] string bstrCapture);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1011)]
		[return: MarshalAs(UnmanagedType.Interface)]
		TreeItem get_Parent([MarshalAs(UnmanagedType.U4), In] EParentType ptType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1015)]
		void Rename([MarshalAs(UnmanagedType.BStr), In] string bstrNewName, [MarshalAs(UnmanagedType.I4), In] int bCreateScript);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1018)]
		void ShowPassportWnd([MarshalAs(UnmanagedType.U4), In] int hWndMnemo);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1020)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string get_KKSOrName([MarshalAs(UnmanagedType.U4), In] EKKSUsing kksUsing, [MarshalAs(UnmanagedType.U4), In] EItemNameFormat format);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1021)]
		int get_IDByType([MarshalAs(UnmanagedType.U4), In] EIDType idType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1023)]
		bool HasParent([MarshalAs(UnmanagedType.I4), In] int nParentID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1024)]
		void Reserved5();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1025)]
		void Reserved6();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		void ConnectByName([MarshalAs(UnmanagedType.BStr), In] string bstrPin, [MarshalAs(UnmanagedType.I4), In] int bCreateScript, [MarshalAs(UnmanagedType.I4), In] int bPart);

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void DisconnectByName([MarshalAs(UnmanagedType.BStr), In] string bstrPin, [MarshalAs(UnmanagedType.I4), In] int bCreateScript, [MarshalAs(UnmanagedType.I4), In] int bPart);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(12)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object get_RTPin([MarshalAs(UnmanagedType.U4), In] PinTypes pt);

		[DispId(13)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void IConnect_ConnectByString([MarshalAs(UnmanagedType.BStr), In] string bstrItem);

		[DispId(14)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void IConnect_DisconnectByString([MarshalAs(UnmanagedType.BStr), In] string bstrItem);

		[DispId(20)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ConnectParserSource([MarshalAs(UnmanagedType.I4), In] int nGroup, [MarshalAs(UnmanagedType.I4), In] int nIndex, [MarshalAs(UnmanagedType.BStr), In] string bstrSource);

		[DispId(21)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AddParserConnection([MarshalAs(UnmanagedType.I4), In] int nGroup, [MarshalAs(UnmanagedType.I4), In] int nIndex, [MarshalAs(UnmanagedType.BStr), In] string bstrSource);

		[DispId(28)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof (EnumeratorToEnumVariantMarshaler))]
		[MethodImpl(MethodImplOptions.InternalCall)]
		IEnumerator EnumConnections([MarshalAs(UnmanagedType.U4), In] uint dwConnectionTypeMask);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(32)]
		void SetWritingArchiveAttribute();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(33)]
		void AddTask([MarshalAs(UnmanagedType.IUnknown), In] object pUnkTask, [In] bool bPermanent);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(35)]
		void OnPinSpaceChanged();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(37)]
		void SetPinDataMode(EPinDataMode dataMode);

		object RTBlock
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		int RTBlockIndex
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string LongName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		int ValueType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		short hostType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		PinTypes Type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		object Host
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		object Same
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		string OrderedKey
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		uint StateFlags
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
	}
}
