using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The alarm manager of the runtime: its flags and the pouts registered with it.
	/// </summary>
	[ComImport]
	[Guid("9B325EA3-47D2-46AC-944E-A32538F90D72")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAlarmManager
	{
		uint Flags
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		void RegisterPout([In, MarshalAs(UnmanagedType.IUnknown)] object pPout, [In, MarshalAs(UnmanagedType.Interface)] ITreePin pTreePin);
	}
}
