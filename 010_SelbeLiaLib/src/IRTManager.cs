using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The runtime manager of a project, run by the host as Init, OnPrepareRuntime (for each preparing
	/// state), Start, Stop, OnRollbackRuntime (for each rollback state), Done.
	/// </summary>
	[ComImport]
	[Guid("9126D54B-FE54-4E15-B686-D190F3375FB6")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IRTManager
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Init([In, MarshalAs(UnmanagedType.IUnknown)] object project);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnPrepareRuntime([In] EPrepareRuntimeState state);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Start();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Stop();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnRollbackRuntime([In] ERollbackRuntimeState state);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Done();
	}
}
