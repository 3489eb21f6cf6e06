using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The internal side of a mnemo button (MnemoInfo).
	/// </summary>
	[ComImport]
	[Guid("19B1D358-0BB9-4F14-994A-FF1DEEE59AB2")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IMnemoButtonInternal
	{

	}
}
