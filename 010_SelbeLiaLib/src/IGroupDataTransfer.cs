using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// Group data transfer between two proxy managers.
	/// </summary>
	[ComImport]
	[Guid("C85E2A3B-946F-4C1D-B7E2-5A08D3F16E9C")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IGroupDataTransfer
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Receive( [In] uint dwCount, [In] ref int pnClientIDs, [In, MarshalAs(UnmanagedType.Struct)] ref object pvValues, [In] ref _FILETIME pftTimeStamps, [In] ref uint pdwQualities, [In] int lWave);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Connect( [In, MarshalAs(UnmanagedType.IUnknown)] object pUnk, [In] int bDual);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Disconnect([In] int bDual);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void IsConnected();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetPinSpace( [In] uint dwCount, [In] ref int pnClientIDs, [In] ref int pnIDs, [In] ref int pnSourceIDs);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Push([In] int lFlags);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SendPinSpace();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void TransferRequest( [In] uint dwCount, [In] ref int pnClientIDs, [In] ref int pbNeedData);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetItemsData( [In] uint dwCount, [In] ref int pnClientIDs, [Out, ComAliasName("SelbeLiaLib.PROXY_ITEM_DATA")] System.IntPtr ppvValues);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReceiveEx( [In] uint dwCount, [In] ref int pnClientIDs, [In] ref int pnIDs, [In] ref int pnSourceIDs, [In, MarshalAs(UnmanagedType.Struct)] ref object pvValues, [In] ref _FILETIME pftTimeStamps, [In] ref uint pdwQualities, [In] int Flags);
	}
}
