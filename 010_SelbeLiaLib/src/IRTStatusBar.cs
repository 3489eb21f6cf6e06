using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The runtime status bar.
	/// </summary>
	[ComImport]
	[Guid("BD8973AE-63CB-4A6E-9E73-A395E17CC883")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IRTStatusBar
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetText([In] int nPane, [In, MarshalAs(UnmanagedType.LPWStr)] string wszText);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetStyle([In] int nPane, [In, ComAliasName("stdole.OLE_COLOR")] uint crTextForeground, [In, ComAliasName("stdole.OLE_COLOR")] uint crTextBackground);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetWidth([In] int nPane, [In] int nWidth);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetTextEx([In, MarshalAs(UnmanagedType.LPWStr)] string wszTime, [In, MarshalAs(UnmanagedType.LPWStr)] string wszSource, [In, MarshalAs(UnmanagedType.LPWStr)] string wszText);
	}
}
