using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The Application coclass, the runtime application that 025 and the web client create. No coclass
	/// interface named Application is declared: it would hide the WinForms and WPF Application classes.
	/// </summary>
	[ComImport]
	[Guid("B0186616-CC15-4C4B-95E8-B86BAF1E139C")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	public class ApplicationClass : IApplication
	{
		public virtual extern object CurrentProject
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		public virtual extern object Projects
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		public virtual extern IntPtr MainWindowHandle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		public virtual extern EStartupType StartupType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		public virtual extern bool IsRuntimeByShortcut
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		public virtual extern int StartedProcessId
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		public virtual extern bool IsForcedToCloseDocs
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		public virtual extern EUserMode UserMode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void get_ProgramMode(out EProgramMode pMode, out int pnFlags);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void StartRuntime([In] bool bShowDialog, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void StopRuntime();

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void StopRuntimeEx([In] EApplicationOpFlags flags, [In, MarshalAs(UnmanagedType.BStr)] string bstrReason);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ExitScada();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object CreateProject([In] EProjectLocation location, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrServer, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object CreateProjectTemp([In] EProjectLocation location, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrServer, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object OpenProject([In] EProjectLocation location, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrServer, [In] bool bToRuntime, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword, [In] bool bReadOnly);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object OpenProjectTemp([In] EProjectLocation location, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrServer, [In] bool bToRuntime, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword, [In] bool bReadOnly);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void CloseProject([In, MarshalAs(UnmanagedType.BStr)] string bstrName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void CloseProjectTemp([In, MarshalAs(UnmanagedType.BStr)] string bstrName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void MakeLongOperation([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] uint dwTotalTicks, [In] int bStop);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void LongOperationTick([In] int nTicks);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void LongOperationInfo([In, MarshalAs(UnmanagedType.BStr)] string bstrInfo);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void LongOperationInfoTick([In, MarshalAs(UnmanagedType.BStr)] string bstrInfo, [In] int nTicks);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void DispatchMessages([In] uint dwTimeout);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void DispatchDDEMessages();
	
	}
}
