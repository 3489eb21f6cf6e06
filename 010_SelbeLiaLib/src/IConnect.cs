using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
 
namespace SelbeLiaLib {
	/// <summary>
	/// Dual interface; connections can be addressed by index or by item string.
	/// </summary>
	[ComImport, Guid("32819DC1-BF2E-4AB1-92A6-43A7932CFAD0"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IConnect
	{
		[DispId(1)]
		short Count { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetConnection([In] short nIndex);
		/// <summary>
		/// bDual and bCreateUndo are COM BOOL ints, where nonzero means true; the same holds for
		/// the other methods here.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		void Connect([In][MarshalAs(UnmanagedType.IUnknown)] object pDispIn, [In] int bDual, [In] int bCreateUndo);
		/// <summary>
		/// nIndex is a 16-bit short, so at most 32767 connections can be indexed through this
		/// method.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		void Disconnect([In] short nIndex, [In] int bDual, [In] int bCreateUndo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		void ConnectByString([In][MarshalAs(UnmanagedType.BStr)] string bstrItem, [In] int bDual, [In] int bCreateUndo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		void DisconnectByString([In][MarshalAs(UnmanagedType.BStr)] string bstrItem, [In] int bDual, [In] int bCreateUndo);
	}
 
}
