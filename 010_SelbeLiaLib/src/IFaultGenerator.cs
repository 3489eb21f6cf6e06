using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// A source of faults (a controller driver) that the redundancy fault manager watches.
	/// </summary>
	[ComImport]
	[Guid("33735B10-D697-4422-8095-8E384DAFC4BC")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IFaultGenerator
	{
		bool Fault
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}
}
