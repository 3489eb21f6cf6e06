using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The actions of a pin event: action name, target, parameter and flag of each.
	/// </summary>
	[ComImport]
	[Guid("70469DD6-80C4-4430-B1B6-BBAEAE36C554")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IEventActions
	{
		int Count
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Item([In] int nIndex, [MarshalAs(UnmanagedType.BStr)] out string pbstrAction, [MarshalAs(UnmanagedType.BStr)] out string pbstrTarget, [MarshalAs(UnmanagedType.BStr)] out string pbstrParam, out int pnFlag);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Add([In, MarshalAs(UnmanagedType.BStr)] string bstrAction, [In, MarshalAs(UnmanagedType.BStr)] string bstrTarget, [In, MarshalAs(UnmanagedType.BStr)] string bstrParam, [In] int nFlag);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void RemoveAll();
	}
}
