using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
 
namespace SelbeLiaLib {
	/// <summary>
	/// Dual interface; DispIds are not in declaration order, so callers using IDispatch rely on the
	/// ids, not the position.
	/// </summary>
	[ComImport, Guid("EDD17863-D962-11D2-95CE-000000000000"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IAttributes
	{
		int Count
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		object _NewEnum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}

		/// <summary>
		/// Returns a bare IUnknown; the caller has to query it for an enumerator interface before
		/// use.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		object EnumAttrNames();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		void ClearItemArch([In][MarshalAs(UnmanagedType.BStr)] string bstrName);
		/// <summary>
		/// Returns IDispatch, so late-bound callers can use the item without a typed interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Item([In][MarshalAs(UnmanagedType.BStr)] string bstrName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		void GetAttrDef([In][MarshalAs(UnmanagedType.BStr)] string bstrName, [ComAliasName("SelbeLiaLib.EDocType")] out EDocType pdtType, [MarshalAs(UnmanagedType.BStr)] out string pbstrEditorName, out short psDocType);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		void AddAttribute([In][MarshalAs(UnmanagedType.IDispatch)] object pDispAttr);
		/// <summary>
		/// bRefresh, bCreateScript and bPartOfOtherScript are COM BOOL ints, where nonzero means
		/// true.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(7)]
		void DeleteAttribute([In][MarshalAs(UnmanagedType.BStr)] string bstrAttrName, [In] int bRefresh, [In] int bCreateScript, [In] int bPartOfOtherScript);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		void LoadItemFromTempStream([In][MarshalAs(UnmanagedType.BStr)] string bstrAttrName, [In][MarshalAs(UnmanagedType.BStr)] string bstrStream);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		void SaveItemToTempStream([In][MarshalAs(UnmanagedType.BStr)] string bstrAttrName, [In][MarshalAs(UnmanagedType.BStr)] string bstrStream);
	}
 
}
