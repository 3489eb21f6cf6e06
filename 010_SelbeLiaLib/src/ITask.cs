using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// A task that a pin runs on its target (the default interface of the Task coclasses): value
	/// assignment and imitation.
	/// </summary>
	[ComImport]
	[Guid("84FB707F-E378-4D10-80DD-41C4F28D2C77")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface ITask
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool Execute([In][MarshalAs(UnmanagedType.IUnknown)] object pUnkTarget);

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetBoolImitation();

		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetImitation([In] int lImitType, [In] uint dwPeriod, [In] double lMin, [In] double lMax);

		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void put_AssignValueEx([MarshalAs(UnmanagedType.Struct)] object newVal, DateTime dtTime, uint dwValidity);

		object NextAssignValue
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Struct)]
			set;
		}

		string PinName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}
}
