using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The value type dialog.
	/// </summary>
	[ComImport]
	[Guid("4D57655B-2C10-4329-B9EA-CDC4AB1CC363")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface ITypeValueDlg
	{
		[DispIdAttribute(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool ShowDialog([InAttribute()] [ComAliasNameAttribute("stdole.OLE_HANDLE")] int wndParent);

		[DispIdAttribute(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ShowDisableCheck([InAttribute()] bool newVal);

		[DispIdAttribute(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetDateTimeFormat([InAttribute()] [MarshalAs(UnmanagedType.BStr)] string bstrFormatTime, [InAttribute()] [MarshalAs(UnmanagedType.BStr)] string bstrFormatDate);

		[DispIdAttribute(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetDialogText([InAttribute()] [MarshalAs(UnmanagedType.BStr)] string bstrDialogText);
	}
}
