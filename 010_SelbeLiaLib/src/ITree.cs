using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// A project tree, the object tree or the system tree (the default interface of the Tree coclass).
	/// </summary>
	[ComImport]
	[Guid("7CC8E00A-3B33-4475-8D6C-BC3E42C76F5E")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface ITree
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Item( [In, MarshalAs(UnmanagedType.BStr)] string bstrItemName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		void DeleteItem( [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] int bCreateConnectionScripts);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(11)]
		[return: MarshalAs(UnmanagedType.Interface)]
		TreeItem get_Parent( [In, ComAliasName("SelbeLiaLib.EParentType")] EParentType ptType, [In, MarshalAs(UnmanagedType.IUnknown)] object pItem);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(14)]
		void IsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(16)]
		void LoadItemFromTempStorage( [In, MarshalAs(UnmanagedType.BStr)] string bstrLongName, [In, MarshalAs(UnmanagedType.BStr)] string bstrStorageName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(17)]
		void RenameCurrentItem( [In, MarshalAs(UnmanagedType.BStr)] string bstrNewName, [In] int bCreateScript);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(18)]
		short __IsActive([In, MarshalAs(UnmanagedType.BStr)] string bstrName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(19)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object ItemByID([In] int lID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(21)]
		void ChangeItemOrder( [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] int bUp, [In] int bCreateUndo);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(22)]
		void SetBadItem( [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem, [In] bool bBad);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(24)]
		void DeleteSelectedItems();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(25)]
		void ChangeItemChildsOrder( [In, MarshalAs(UnmanagedType.BStr)] string bstrParentItem, [In, MarshalAs(UnmanagedType.BStr)] string bstrOrder, [In] bool bReverse);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(26)]
		bool IsItemVisible( [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem, [In] bool bUseItemSettings);

		ITreeObject Root
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		ITreeObject CurrentItem
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Interface)]
			set;
		}

		bool IsSystem
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}
}
