using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The connections of a runtime pout to the pins it feeds.
	/// </summary>
	[ComImport]
	[Guid("A4C1E4D2-58E7-4B0C-9E41-2F0D1C6B7A31")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPoutConnect
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CanConnect( [In, MarshalAs(UnmanagedType.IDispatch)] object pDispIn, out	int pbCan, out	int pbSafe);

		[MethodImpl(MethodImplOptions.InternalCall)]
		short Connect( [In, MarshalAs(UnmanagedType.IDispatch)] object pDispIn);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Disconnect([In, MarshalAs(UnmanagedType.IDispatch)] object pDispPin);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ConnectByString([MarshalAs(UnmanagedType.BStr)] string bstrPin);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void DisconnectByString([MarshalAs(UnmanagedType.BStr)] string bstrPin);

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
