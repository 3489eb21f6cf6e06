using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// A runtime pin fed by several pouts.
	/// </summary>
	[ComImport]
	[Guid("68D4F179-7D15-431C-8455-636843702F41")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IMultiPinConnect
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Connect([In, MarshalAs(UnmanagedType.IDispatch)] object pDispOut, out short pIdx);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Disconnect([In, MarshalAs(UnmanagedType.IDispatch)] object pDispPout);

		short ConnectionCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object get_Connection([In] short iConIdx);
	}
}
