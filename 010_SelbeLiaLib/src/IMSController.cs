using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// A controller of the project: gives the runtime pins of its items.
	/// </summary>
	[ComImport]
	[Guid("E866E349-2D74-4606-9EDC-874312659E89")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IMSController
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetRTPin([In] int nID, [In] int nIndex, [In] PinTypes pt, [In] EItemPinType pinType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetControllerHostItem([In] EControllerHostType hostType);
	}
}
