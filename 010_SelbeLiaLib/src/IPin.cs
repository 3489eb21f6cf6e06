using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// A runtime pin as its holders see it: name, host, value with its time, validity and value type, id.
	/// </summary>
	[ComImport]
	[Guid("D01BC75B-3517-40A9-981F-7E6C9C4845AE")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IPin
	{
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		object Host
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		object Value
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		DateTime TimeStamp
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		uint Validity
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string InvalidityReason
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		int ValueType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int Id
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}
}
