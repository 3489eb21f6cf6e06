using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// Numbered properties of a tree object, by category and property id, with the runtime properties.
	/// </summary>
	[ComImport]
	[Guid("9B3F6C12-7E84-4D5A-A1C9-E6D20F8B4A77")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface INumProperties
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void PutProperty([In] int nCategory, [In] int nProp, [In][MarshalAs(UnmanagedType.Struct)] object varValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetProperty([In] int nCategory, [In] int nProp, [MarshalAs(UnmanagedType.Struct)] out object pvarValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetInheratedProperty([In] int nCategory, [In] int nProp, [MarshalAs(UnmanagedType.Struct)] out object pvarValue, [In] int bOnlyInherated);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetCategoryCount([In] int nCategory, out int pnCount);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clear([In] int nListCategory);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void AddProperty([In] int nListCategory, [In] int lPropID, [In][MarshalAs(UnmanagedType.BStr)] string bstrName, [In] int bTopProp, [In][MarshalAs(UnmanagedType.Struct)] object varValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetPropertyList([In] int nListCategory, [In] int bOnlyInherated, out int pnCount, [Out][ComAliasName("SelbeLiaLib.ListCatEntry")] IntPtr ppEntries);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetListProperty([In] int nListCategory, [In] uint dwOptions, [In] int lPropID, [MarshalAs(UnmanagedType.BStr)] out string pbstrName, [MarshalAs(UnmanagedType.Struct)] out object pvarValue, out int pbTop);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void PutRuntimeProperty([In] ERuntimeProperty propID, [In][MarshalAs(UnmanagedType.Struct)] ref object pvarValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetRuntimeProperty([In] ERuntimeProperty propID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetInheratedPropertyEx([In] int nCategory, [In] int nProp, [MarshalAs(UnmanagedType.Struct)] out object pvarValue, [In] int bOnlyInherated, [MarshalAs(UnmanagedType.Interface)] out INumProperties ppHost);
	}
}
