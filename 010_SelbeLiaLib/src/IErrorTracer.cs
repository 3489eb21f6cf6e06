using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The error tracer of a project or scan manager.
	/// </summary>
	[ComImport]
	[Guid("EA9B8A8B-C35F-454E-8A65-34EAAF583BAF")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IErrorTracer
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReportError([In, MarshalAs(UnmanagedType.BStr)] string bstrMessage);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReportMessage([In, MarshalAs(UnmanagedType.BStr)] string bstrMessage);
	}
}
