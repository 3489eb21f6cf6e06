using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The debugger of a controller task: running state, breakpoints by function block and stepping.
	/// </summary>
	[ComImport]
	[Guid("00B1D922-2F33-46B6-9DD1-75DDCF35E83A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITaskDebuger
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetRunningToCOM([In] bool value);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetBreakpointToCOM([In] int fbNumber, [In] bool value);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetCurrentToCom([In] int fbNumber, [In] bool value);

		bool Running
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		void RunTo([In, MarshalAs(UnmanagedType.Interface)] ITreeObject treeObject);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void RunToNextFB();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void RunToEndOfCycle();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetBreakpoint([In, MarshalAs(UnmanagedType.Interface)] ITreeObject treeObject, [In] bool setBreakpoint);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void RemoveAllBreakpoints();
	}
}
