using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// Named properties of a tree object, by category and name.
	/// </summary>
	[ComImport]
	[Guid("2E7D5A90-C3B1-4F68-8D24-71A9E0B6C5F3")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IProperties
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetProperty([In][MarshalAs(UnmanagedType.BStr)] string bstrCategory, [In][MarshalAs(UnmanagedType.BStr)] string bstrPropertyName, [MarshalAs(UnmanagedType.Struct)] out object pVar);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void PutProperty([In][MarshalAs(UnmanagedType.BStr)] string bstrCategory, [In][MarshalAs(UnmanagedType.BStr)] string bstrPropertyName, [In][MarshalAs(UnmanagedType.Struct)] object var);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void DeleteProperty([In][MarshalAs(UnmanagedType.BStr)] string bstrCategory, [In][MarshalAs(UnmanagedType.BStr)] string bstrPropertyName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		object EnumProperties([In][MarshalAs(UnmanagedType.BStr)] string bstrCategory, [In] int bIncludeInherated);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetInheratedProperty([In][MarshalAs(UnmanagedType.BStr)] string bstrCategory, [In][MarshalAs(UnmanagedType.BStr)] string bstrPropertyName, [MarshalAs(UnmanagedType.Struct)] out object pVar, [In] int bOnlyInherated);
	}
}
