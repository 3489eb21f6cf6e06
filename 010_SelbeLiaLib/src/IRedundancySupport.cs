using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// Redundancy of the runtime computer: whether it is enabled and whether this computer is the master.
	/// </summary>
	[ComImport]
	[Guid("C18F7B5C-1DD9-4C63-BC1C-6D82FA187D5F")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IRedundancySupport
	{
		bool EnableRedundancy
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		bool MasterMode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		bool MasterStatus
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}
}
