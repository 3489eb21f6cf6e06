using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The proxy manager of a remote computer's pins (the default interface of ProxyManager).
	/// </summary>
	[ComImport]
	[Guid("999FE7F3-A8D1-4396-82A9-75954BE9329E")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IMSProxyManager
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		void AddPin([In] System.Int16 sPinType, [In] int nID, [In] int nSourceID, out int pnIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object GetPin([In] int nIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		void SetScanManager([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkSM);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		void ReceiveData([In] int lFlags);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		void DisconnectPins();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		void RemovePin([In] int nIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		void FindPin([In] int nID, [In] int nSourceID, out int pnIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(14)]
		void ReceivePoutValues();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(18)]
		void ExecuteCommand([In] EScanManagerCommand nCommand, [In, MarshalAs(UnmanagedType.BStr)] string bstrParam);

		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		int DirectReceive
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		int PingTimeout
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		int Mode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
	}
}
