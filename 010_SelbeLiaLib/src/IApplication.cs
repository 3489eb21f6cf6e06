using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The runtime application: its current and open projects, main window, start-up and user mode,
	/// runtime start and stop, project creation, opening and closing, long operations and messages.
	/// </summary>
	[ComImport]
	[Guid("3204FFA6-6CCA-478D-A340-39CAAB940408")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IApplication
	{
		object CurrentProject
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		object Projects
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		IntPtr MainWindowHandle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		EStartupType StartupType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		bool IsRuntimeByShortcut
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int StartedProcessId
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		bool IsForcedToCloseDocs
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		EUserMode UserMode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		void get_ProgramMode(out EProgramMode pMode, out int pnFlags);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void StartRuntime([In] bool bShowDialog, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void StopRuntime();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void StopRuntimeEx([In] EApplicationOpFlags flags, [In, MarshalAs(UnmanagedType.BStr)] string bstrReason);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ExitScada();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object CreateProject([In] EProjectLocation location, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrServer, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object CreateProjectTemp([In] EProjectLocation location, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrServer, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object OpenProject([In] EProjectLocation location, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrServer, [In] bool bToRuntime, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword, [In] bool bReadOnly);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object OpenProjectTemp([In] EProjectLocation location, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrServer, [In] bool bToRuntime, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword, [In] bool bReadOnly);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void CloseProject([In, MarshalAs(UnmanagedType.BStr)] string bstrName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void CloseProjectTemp([In, MarshalAs(UnmanagedType.BStr)] string bstrName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void MakeLongOperation([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] uint dwTotalTicks, [In] int bStop);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void LongOperationTick([In] int nTicks);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void LongOperationInfo([In, MarshalAs(UnmanagedType.BStr)] string bstrInfo);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void LongOperationInfoTick([In, MarshalAs(UnmanagedType.BStr)] string bstrInfo, [In] int nTicks);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void DispatchMessages([In] uint dwTimeout);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void DispatchDDEMessages();
	}
}
