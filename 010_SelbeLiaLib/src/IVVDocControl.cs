using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// A document control as the runtime hosts it: design mode, menu and object item.
	/// </summary>
	[ComImport]
	[Guid("197A2BB6-704C-472E-B06D-5A76F6952B99")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IVVDocControl
	{
		int DesignMode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		void put_DesignMode([In] int newVal);

		int Menu
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		object ObjectItem
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		void put_ObjectItem([In, MarshalAs(UnmanagedType.IUnknown)] object newVal);
	}
}
