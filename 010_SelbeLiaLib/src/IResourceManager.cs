using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The project's resource manager: its location and parent, resources found or added by name.
	/// </summary>
	[ComImport]
	[Guid("989239D7-50D4-426E-B753-47689D771CE6")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IResourceManager
	{
		string Location
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		object Parent
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.IUnknown)]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		void CopyAllFromParent([In, MarshalAs(UnmanagedType.Interface)] IProject pProject);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetResource([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] int bOnlyLocal);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string AddResource([In, MarshalAs(UnmanagedType.BStr)] string bstrSource);
	}
}
