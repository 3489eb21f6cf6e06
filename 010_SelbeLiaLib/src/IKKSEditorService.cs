using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The KKS (plant identification code) service: composed and item codes, format editing.
	/// </summary>
	[ComImport]
	[Guid("E4A0E048-AB81-450D-AB0A-472C8FC30F57")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IKKSEditorService
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetComposedKKS([In, MarshalAs(UnmanagedType.IUnknown)] object pParentItem, [In, MarshalAs(UnmanagedType.BStr)] string bstrChildKKS, [In] EKKSType kksType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetItemKKS([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem, [In] EKKSType kksType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool IsEnabledKKS([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem);

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool EditKKSFormat([In] int hWndParent, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem);
	}
}
