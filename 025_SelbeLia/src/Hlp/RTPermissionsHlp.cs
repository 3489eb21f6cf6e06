/*
 * Puts a helper in front of a runtime permissions object. An optional tree object supplies the
 * index of its computer ancestor, and every test and check call passes that index on. With no
 * permissions object, permission tests and checks grant access and user queries return null or 0,
 * but logon, logoff and user-check calls still go straight to the object. Check calls may swap in
 * a parent right, add the tree object's name to the comment, and turn any exception into false.
 * Plain passwords are hashed before logon, and ReLogon logs off and then logs on at the current
 * computer.
 */
using System;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using SelbeLiaLib;
using SelbeLia.Hlp;
using SelbeLia.RT;

namespace SelbeLia.Hlp
{
	public class RTPermissionsHlp
	{
		private readonly IRTPermissions _permissions;
		private readonly ITreeObjectHlp _treeObject;
		/// <summary>
		/// This stays at -2 when no tree object is given.
		/// </summary>
		private readonly int _compIndex = -2;

		internal RTPermissionsHlp(IRTPermissions permissions, ITreeObjectHlp treeObject = null)
		{
			_permissions = permissions;
			_treeObject = treeObject;
			if (_treeObject != null)
				_compIndex = _treeObject.GetParent(EParentType.ptComputer).CompIndex;
		}

		public IPermissions RawPermissions => (IPermissions)_permissions.PermissionsDef;

		public string CurrentUser
		{
			get
			{
				if (_permissions != null)
				{
                    string userName, postName;
					int userID, postID;
					// Each user property makes its own GetLoggedUser call and keeps just one of
					// the four outputs.
					_permissions.GetLoggedUser(out userName, out userID, out postID, out postName);
					return userName;
				}
				return null;
			}
		}

		public int CurrentUserId
		{
			get
			{
				if (_permissions == null)
					return 0;

				int userID;
				string userName, postName;
				int postID;
				_permissions.GetLoggedUser(out userName, out userID, out postID, out postName);
				return userID;
			}
		}

		public int LoggedUserPostID
		{
			get
			{
				if (_permissions == null)
					return 0;

				int postID;
				string userName, postName;
				int userID;
				_permissions.GetLoggedUser(out userName, out userID, out postID, out postName);
				return postID;
			}
		}

		public string LoggedUserPostName
		{
			get
			{
				if (_permissions == null)
					return null;

				string postName;
				string userName;
				int userID, postID;
				_permissions.GetLoggedUser(out userName, out userID, out postID, out postName);
				return postName;
			}
		}

		public bool TestPermission(Guid guidRight, object param)
		{
			if (_permissions == null)
			{
				if (SelbeLiaHlp.HasInstance && SelbeLiaHlp.Instance.InRuntimeOrPrepareMode)
					TimedTrace.WriteTimedWithStack("_permissions == null", _treeObject);
				// Access is granted when there is no permissions object, and a stack trace is
				// written only in runtime or prepare mode.
				return true;
			}
			int bAccess;
			int bInitial;
			_permissions.TestPermission(guidRight, param, _compIndex, out bAccess, out bInitial);
			// Only the access flag decides the result, and the initial-state output is ignored.
			return bAccess != 0;
		}

		public bool TestPermission(Guid guidRight, object param, int postID)
		{
			if (_permissions == null)
			{
				if (SelbeLiaHlp.HasInstance && SelbeLiaHlp.Instance.InRuntimeOrPrepareMode)
					TimedTrace.WriteTimedWithStack("_permissions == null", _treeObject);
				return true;
			}
			int bAccess;
			int bInitial;
			_permissions.TestPermissionByPost(guidRight, param, _compIndex, postID, out bAccess, out bInitial);
			return bAccess != 0;
		}


		public bool CheckPermission(Guid guidRight, object param, string comment)
		{
			return CheckPermission(Guid.Empty, guidRight, param, comment);
		}

		public bool CheckPermission(Guid guidRight, object param, int postID, string comment)
		{
			return CheckPermission(Guid.Empty, guidRight, param, postID, comment);
		}

		public bool CheckPermission(Guid guidParentRight, Guid guidRight, object param, string comment)
		{
			if (_permissions == null)
				return true;
			
			try
			{
				Guid guidRightFinal;
				if (guidParentRight != Guid.Empty)
				{
					int bFound;
					uint rightLevel;
					// The right is looked up as an uppercase braced GUID string for the logged-in
					// post. If it is found, the parent right is checked in its place; if not, the
					// right itself is checked.
					RawPermissions.GetPermission(guidRight.ToString("B").ToUpper(), null, LoggedUserPostID, out rightLevel, out bFound);
					guidRightFinal = bFound == 0 ? guidRight : guidParentRight;
				}
				else
				{
					guidRightFinal = guidRight;
				}

				var comm = comment;

				// The object's KKS or localized name, plus its parent's display name in
				// parentheses, is added only when the comment has no line break yet; for example,
				// "Start" becomes "Start\nNAME (Parent)". A null comment throws here and so ends
				// as false.
				if (comm.IndexOf('\n') < 0 && _treeObject != null)
				{
					comm = comm + '\n' + _treeObject.GetKKSOrName(EKKSUsing.kksuseGeneral, EItemNameFormat.infLocalizedName);
					if (_treeObject.Parent != null)
						comm = comm + " (" + _treeObject.Parent.DisplayName + ")";
				}
				
				_permissions.CheckPermission(guidRightFinal, param, _compIndex, comm);
				return true;
			}
			catch (Exception)
			{
				// Any exception from the lookup, the comment building or the check is returned as
				// false.
				return false;
			}
		}

		public bool CheckPermission(Guid guidParentRight, Guid guidRight, object param, int postID, string comment)
		{
			if (_permissions == null)
				return true;

			try
			{
				Guid guidRightFinal;
				if (guidParentRight != Guid.Empty)
				{
					int bFound;
					uint rightLevel;
					// This overload uses the given postID instead of the logged-in post, both for
					// the lookup and for the check.
					RawPermissions.GetPermission(guidRight.ToString("B").ToUpper(), null, postID, out rightLevel, out bFound);
					guidRightFinal = bFound == 0 ? guidRight : guidParentRight;
				}
				else
				{
					guidRightFinal = guidRight;
				}

				var comm = comment;

				if (comm.IndexOf('\n') < 0 && _treeObject != null)
				{
					comm = comm + '\n' + _treeObject.GetKKSOrName(EKKSUsing.kksuseGeneral, EItemNameFormat.infLocalizedName);
					if (_treeObject.Parent != null)
						comm = comm + " (" + _treeObject.Parent.DisplayName + ")";
				}
				
				_permissions.CheckPermissionByPost(guidRightFinal, param, _compIndex, postID, comm);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool CheckRemotePermission(Guid guidRight, object param, string comment)
		{
			if (_permissions == null)
				return true;

			try
			{
				// A nonzero result from the COM call is taken as granted.
				return _permissions.CheckRemotePermission(guidRight, param, _compIndex, comment) != 0;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool CheckRemoteUserPermission(string user, Guid guidRight, object param, string comment)
		{
			if (_permissions == null)
				return true;

			try
			{
				// The right goes in as an uppercase braced string, together with the tree object
				// itself instead of the computer index.
				return _permissions.CheckRemoteUserPermission(user, guidRight.ToString("B").ToUpper(), param, _treeObject, comment);
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool TestRemoteUserPermission(string user, Guid guidRight, object param)
		{
			// The test is a check call that uses the fixed comment "_test".
			return CheckRemoteUserPermission(user, guidRight, param, "_test");
		}

		public void GetLoggedUser(out int userID, out string userName, out int postID, out string postName)
		{
			if (_permissions != null)
			{
				_permissions.GetLoggedUser(out userName, out userID, out postID, out postName);
				return;
			}

			// With no permissions object, all four outputs are set to zero or null.
			userID = 0;
			userName = null;
			postID = 0;
			postName = null;
		}

		public void CheckUser(ComputerHlp computer, string user, out string message)
		{
			// This passes an empty password and false for the password flag, while the overload
			// below passes a hash and true.
			_permissions.CheckUser(computer.TreeItem, user, string.Empty, false, out message);
		}

		public void CheckUser(ComputerHlp computer, string user, string password, bool passwordIsHash, out string message)
		{
			// A plain password is hashed first, and a password flagged as a hash is passed on
			// unchanged.
			_permissions.CheckUser(computer.TreeItem, user, !passwordIsHash ? OperatorsHlp.GetPasswordHash(password) : password, true, out message);
		}

		public void LogonUser(ComputerHlp computer, string user)
		{
			string message;
			_permissions.LogonUser(computer.TreeItem, user, string.Empty, false, out message);
			if (!string.IsNullOrEmpty(message))
			{
				// A dialog is shown only when the logon returns a non-empty message.
				SelbeLiaHlp.Instance.ShowDialog(message);
			}
		}

		public void LogonUser(ComputerHlp computer, string user, string password)
		{
			string message;
			_permissions.LogonUser(computer.TreeItem, user, OperatorsHlp.GetPasswordHash(password), true, out message);
			if (!string.IsNullOrEmpty(message))
			{
				SelbeLiaHlp.Instance.ShowDialog(message);
			}
		}

		public void LogonUser(ComputerHlp computer, string user, out string message)
		{
			_permissions.LogonUser(computer.TreeItem, user, string.Empty, false, out message);
		}

		public void LogonUser(ComputerHlp computer, string user, string password, bool passwordIsHash, out string message)
		{
			_permissions.LogonUser(computer.TreeItem, user, !passwordIsHash ? OperatorsHlp.GetPasswordHash(password) : password, true, out message);
		}

		public ELoginStatus LoginRemoteUser(string userName, string password, out string message)
		{
			// The password is always hashed here; no pre-hashed form is accepted.
			return _permissions.LoginRemoteUser(userName, OperatorsHlp.GetPasswordHash(password), out message);
		}

		public void LogoutRemoteUser(string userName)
		{
			_permissions.LogoutRemoteUser(userName);
		}

		public void ReLogon(string user)
		{
			// Logoff runs first, so the new logon starts with no one logged in.
			Logoff();
			LogonUser(RTManager.Instance.Project.CurrentComputer, user);
		}

		public void ReLogon(string user, string password)
		{
			Logoff();
			LogonUser(RTManager.Instance.Project.CurrentComputer, user, password);
		}

		public void ReLogon(string user, out string message)
		{
			Logoff();
			LogonUser(RTManager.Instance.Project.CurrentComputer, user, out message);
		}

		public void ReLogon(string user, string password, bool passwordIsHash, out string message)
		{
			Logoff();
			LogonUser(RTManager.Instance.Project.CurrentComputer, user, password, passwordIsHash, out message);
		}

		public void Logoff()
		{
			_permissions.Logoff();
		}

		/// <summary>
		/// Changes current operator's post name to postName.
		/// </summary>
		/// <param name="postName">Post name to change to</param>
		public void ChangeLoggedUserPost(string postName)
		{
			// Unlike the logon and logoff calls, this does nothing when there is no permissions
			// object.
			_permissions?.ChangeLoggedUserPost(postName, 0);
		}
	}
}
