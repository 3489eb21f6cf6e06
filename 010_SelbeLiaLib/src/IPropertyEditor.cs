using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// An editor of a tree item property value.
	/// </summary>
	[ComImport]
	[Guid("D1175DAD-131F-4896-B05C-B0B13E1EC259")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPropertyEditor
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EditProperty([In] int hWndParent, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem, [In, MarshalAs(UnmanagedType.BStr)] string bstrParam, [In, Out] ref uint pdwOptions, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pvarValue);
	}
}
