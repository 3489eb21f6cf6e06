using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// A document server as the runtime hosts it: its attribute, design mode, placement, printing.
	/// </summary>
	[ComImport]
	[Guid("57E1D434-5318-4FE9-A248-F3A37AA2DDC5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IVVServer
	{
		object Attribute
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.IUnknown)]
			set;
		}

		int DesignMode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		void InitializeDoc([In] uint dwFlags);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetPlacement([In] int nLeft, [In] int nTop, [In] bool bCentered);

		object ProxyManager
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Print([In] bool bShowPageSetup);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SaveDoc2ImageFile([In, MarshalAs(UnmanagedType.BStr)] string bstrFile);
	}
}
