using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;

namespace SelbeLiaLib
{
	/// <summary>
	/// The tree entry of a pin or pout (the default interface of the Pin and Pout coclasses). It repeats
	/// all of ITreeObject's members first, in its order and with the same DispIds, as ITreeItem does (a
	/// ComImport interface's slots follow its own declaration order); then its connections, its runtime
	/// pins and block, its value type, host and pin type.
	/// </summary>
	[ComImport]
	[Guid("8E8E8B25-4EED-4199-BE79-D69C5A909EA0")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface ITreePin : ITreeObject
	{
		[DispId(1000)]
		new int Id
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1000)]
			get;
		}

		[DispId(1001)]
		new string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1001)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1002)]
		new string FullName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1002)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1003)]
		new string DisplayName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1003)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1004)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string get_RelativeName([MarshalAs(UnmanagedType.U4), In] uint dwParentTypeMask);

		[DispId(1005)]
		new string FolderPath
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1005)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1006)]
		new short ItemType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1006)]
			get;
		}

		[DispId(1007)]
		new EObjectType ObjectType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1007)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1008)]
		new void SetModifiedFlag();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1009)]
		new void ChangeVersion([MarshalAs(UnmanagedType.I4), In] int iDelta);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1010)]
		new void ApplyChange([MarshalAs(UnmanagedType.BStr), In] string bstrCapture);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1011)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new TreeItem get_Parent([MarshalAs(UnmanagedType.U4), In] EParentType ptType);

		[DispId(1012)]
		new ClassInfoObject ClassInfoObject
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1012)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(1013)]
		new object Project
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1013)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}

		[DispId(1014)]
		new IStream MasterLogicStream
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1014)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1015)]
		new void Rename([MarshalAs(UnmanagedType.BStr), In] string bstrNewName, [MarshalAs(UnmanagedType.I4), In] int bCreateScript);

		[DispId(1016)]
		new IRTPermissions Permissions
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1016)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(1017)]
		new int CompIndex
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1017)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1018)]
		new void ShowPassportWnd([MarshalAs(UnmanagedType.U4), In] int hWndMnemo);

		[DispId(1019)]
		new object ItemWrapper
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1019)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1019)]
			[param: MarshalAs(UnmanagedType.IUnknown), In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1020)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string get_KKSOrName([MarshalAs(UnmanagedType.U4), In] EKKSUsing kksUsing, [MarshalAs(UnmanagedType.U4), In] EItemNameFormat format);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1021)]
		new int get_IDByType([MarshalAs(UnmanagedType.U4), In] EIDType idType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1023)]
		new bool HasParent([MarshalAs(UnmanagedType.I4), In] int nParentID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1024)]
		new void Reserved5();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1025)]
		new void Reserved6();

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
