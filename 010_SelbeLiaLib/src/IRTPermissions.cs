using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The runtime permissions of a tree object: the logged user, permission tests and checks (a check
	/// that fails throws), user logon/logoff and remote users.
	/// </summary>
	[ComImport]
	[Guid("E866E349-2D74-4606-9EDC-874312659E89")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IRTPermissions
	{
		object PermissionsDef
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetLoggedUser([MarshalAs(UnmanagedType.BStr)] out string pbstrUserName, out int plUserID, out int plPostID, [MarshalAs(UnmanagedType.BStr)] out string pbstrPostName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void TestPermission([In] Guid guidRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In] int nCompIndex, out int pbAccess, out int pbInitial);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void TestPermissionByPost([In] Guid guidRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In] int nCompIndex, [In] int lPostID, out int pbAccess, out int pbInitial);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void CheckPermission([In] Guid guidRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In] int nCompIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrComment);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void CheckPermissionByPost([In] Guid guidRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In] int nCompIndex, [In] int lPostID, [In, MarshalAs(UnmanagedType.BStr)] string bstrComment);

		[MethodImpl(MethodImplOptions.InternalCall)]
		int CheckRemotePermission([In] Guid guidRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In] int nCompIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrComment);

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool CheckRemoteUserPermission([In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrRight, [In, MarshalAs(UnmanagedType.Struct)] object varParam, [In, MarshalAs(UnmanagedType.IUnknown)] object pTreeObject, [In, MarshalAs(UnmanagedType.BStr)] string bstrComment);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void CheckUser([In, MarshalAs(UnmanagedType.Interface)] ITreeItem pComputer, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPasswordHash, [In] bool bCheckPassword, [MarshalAs(UnmanagedType.BStr)] out string pbstrMessage);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void LogonUser([In, MarshalAs(UnmanagedType.Interface)] ITreeItem pComputer, [In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPasswordHash, [In] bool bCheckPassword, [MarshalAs(UnmanagedType.BStr)] out string pbstrMessage);

		[MethodImpl(MethodImplOptions.InternalCall)]
		ELoginStatus LoginRemoteUser([In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPasswordHash, [MarshalAs(UnmanagedType.BStr)] out string pbstrMessage);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void LogoutRemoteUser([In, MarshalAs(UnmanagedType.BStr)] string bstrUser);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Logoff();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ChangeLoggedUserPost([In, MarshalAs(UnmanagedType.BStr)] string bstrPostName, [In] int nFlags);
	}
}
