using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// An open document: IDocument with its attribute, window and server instance. IDocument's
	/// members are repeated first, in its order, as a ComImport interface's slots follow its own
	/// declaration order.
	/// </summary>
	[ComImport]
	[Guid("E3884834-CBED-4AD6-90E4-76C140C88E37")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IMSDocument : IDocument
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(12)]
		new void Close();

		[DispId(13)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Save([In][MarshalAs(UnmanagedType.BStr)] string bstrFileName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(14)]
		new void Print([In] int bPrintSetup);

		object Attribute
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		int Window
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		bool OpenedAsWindow
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		object Server
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
	}
}
