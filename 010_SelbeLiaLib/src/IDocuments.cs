using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The open documents of the application.
	/// </summary>
	[ComImport]
	[Guid("6D7E0AB6-4956-40FA-9203-DF36F2511E00")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IDocuments
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispIdAttribute(3)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		object EnumDocNames([In, MarshalAs(UnmanagedType.BStr)] string bstrProjName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispIdAttribute(4)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Item([In, MarshalAs(UnmanagedType.BStr)] string bstrProjName, [In, MarshalAs(UnmanagedType.BStr)] string bstrDocName);

		object _NewEnum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}
	}
}
