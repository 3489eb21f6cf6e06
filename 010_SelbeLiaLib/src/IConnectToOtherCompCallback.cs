using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
 
namespace SelbeLiaLib {
	/// <summary>
	/// IUnknown-only callback, so it cannot be reached through IDispatch or script.
	/// </summary>
	[ComImport, Guid("C466A371-EBCF-4139-B094-CD1B71EE4959"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IConnectToOtherCompCallback
	{
		/// <summary>
		/// pnAttrIDs and ppTargetDefs are ref to the first element of arrays holding dwCount
		/// entries each.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnConnectToOtherCompCompleted([In] uint dwCount, [In] ref int pnAttrIDs, [In] ref TARGET_PIN_DEF ppTargetDefs);
	}
 
}
