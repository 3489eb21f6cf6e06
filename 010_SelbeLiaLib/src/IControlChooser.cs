using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
 
namespace SelbeLiaLib {
	/// <summary>
	/// IUnknown-only; the chosen control comes back as a bare IUnknown.
	/// </summary>
	[ComImport, Guid("F98B5D70-903E-44C0-B3A3-6FB2C9343127"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IControlChooser
	{
		/// <summary>
		/// wndHost is a 32-bit OLE_HANDLE; bRButton is a COM BOOL int, where nonzero means true.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		object ChooseControl([In] int bRButton, [In][ComAliasName("stdole.OLE_HANDLE")] int wndHost);
	}
 
}
