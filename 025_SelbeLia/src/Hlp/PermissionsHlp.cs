/*
 * Keeps the permission overrides for one tree item, where each right (a GUID plus a parameter) and
 * post ID maps to a permission value. The constructor loads the rights that apply to the item's
 * type and reads any stored permissions object; if one exists, the item counts as having redefined
 * permissions. Otherwise the object is created on the first GetPermission, Add or Copy call. For
 * the system root it is seeded from the root's FB object and written back to it on every save.
 * PersistPermissions turns the non-default entries into an XML list, and LoadAndSave replays such
 * a list.
 */
using System;
using System.Xml.Serialization;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.Types;
using SelbeLia.Common;
using SelbeLia.Hlp.Rights;
using SelbeLia.Interfaces;
using SelbeLia.Services;
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
	public class PermissionsHlp
	{
		private readonly ISettingsService _settingsService;
		/// <summary>
		/// Null until the constructor finds a stored property or InitializeIfNeed creates one.
		/// HasRedefined only becomes true where this is non-null, so Remove and RemoveAll can use
		/// it directly behind their HasRedefined checks.
		/// </summary>
		private IPermissions _permissions;

		public PermissionsHlp(ITreeObjectHlp parent)
		{
			Parent = parent;
			_settingsService = Parent.Project.GetService<ISettingsService>();

			// RightsList must be filled before anything reads or seeds permissions, because
			// LoadFromSystem and SaveToSystem iterate it.
			Load();
			_permissions = (IPermissions) Parent.Properties.GetProperty(CatID.Objects, (int)PropID.Objects.PermissionsObject, false, null);

			if (_permissions != null)
			{
				HasRedefined = true;

				// The system root's object is kept detached from any tree object, as
				// InitializeIfNeed also does when it creates one for the root.
				if (Parent is SystemRootHlp)
					((ITreeObjectAttachedProperty) _permissions).TreeObject = null;
			}

			Comment = Parent.Properties.GetProperty<string>(CatID.General, (int)PropID.General.RedefinedPermissionComment, false, string.Empty);
		}

		public ITreeObjectHlp Parent { get; }
		public System.Collections.Generic.List<RightDefinition> RightsList { get; } = new System.Collections.Generic.List<RightDefinition>();
		public string Comment { get; set; }
		public bool HasRedefined { get; private set; }

		public static Guid GetGuidFromString(string guid) => Guid.Parse(guid);
		/// <summary>
		/// The "B" format gives a braced, hyphenated form, for example
		/// {6F9619FF-8B86-D011-B42D-00C04FC964FF}, and it is upper-cased. Every key passed to the
		/// permissions object goes through here, so stored and looked-up names match.
		/// </summary>
		public static string GetStringFromGuid(Guid guid) => guid.ToString("B").ToUpper();

		/// <summary>
		/// For the system root, the new object is filled from the root's FB object values for every
		/// right and post. Any other item gets an empty object attached to its tree object.
		/// </summary>
		private void InitializeIfNeed()
		{
			if (_permissions != null)
				return;

			_permissions = new PermissionsObjectClass();

			if (Parent is SystemRootHlp)
			{
				LoadFromSystem();
				return;
			}

			((ITreeObjectAttachedProperty) _permissions).TreeObject = Parent.TreeObject;
		}

		/// <summary>
		/// The underlying call reports the default flag as an int, and any non-zero value becomes
		/// true.
		/// </summary>
		public void GetPermission(Guid id, object param, int postID, out uint permission, out bool isDefault)
		{
			InitializeIfNeed();

			int tempIsDefault;
			_permissions.GetPermission(GetStringFromGuid(id), param, postID, out permission, out tempIsDefault);
			isDefault = tempIsDefault != 0;
		}

		/// <summary>
		/// Any write marks the item as redefined, so the next Save stores the permissions object
		/// instead of clearing the property.
		/// </summary>
		public void Add(PersistPermissions.PersistPermission permission)
		{
			InitializeIfNeed();

			if (!HasRedefined)
				HasRedefined = true;

			_permissions.AddPermission(permission.Name, permission.Param, permission.PostID, permission.Permission);
		}

		public void Add(Guid id, object param, int postID, uint permission)
		{
			InitializeIfNeed();

			if (!HasRedefined)
				HasRedefined = true;

			_permissions.AddPermission(GetStringFromGuid(id), param, postID, permission);
		}

		/// <summary>
		/// Copies every right of one post to another post inside this item's permissions.
		/// </summary>
		public void Copy(int sourcePostID, int destPostID)
		{
			InitializeIfNeed();

			if (!HasRedefined)
				HasRedefined = true;

			_permissions.CopyRights(sourcePostID, destPostID);
		}

		/// <summary>
		/// With nothing redefined there is nothing to restore, so no permissions object is created
		/// just for this call.
		/// </summary>
		public void RestoreDefault(Guid id, object param, int postID)
		{
			if (!HasRedefined)
				return;

			InitializeIfNeed();

			_permissions.RestoreDefaultPermission(GetStringFromGuid(id), param, postID);
		}

		public void Remove(int postID)
		{
			if (!HasRedefined)
				return;

			_permissions.DeleteRights(postID);
		}

		/// <summary>
		/// The flag is cleared first, so the next Save writes a null property. The system root
		/// resets its object to defaults rather than emptying it. Nothing is saved here.
		/// </summary>
		public void RemoveAll()
		{
			if (!HasRedefined)
				return;

			HasRedefined = false;

			if (Parent is SystemRootHlp)
				_permissions.RestoreDefaults();
			else
				_permissions.RemoveAll();
		}

		/// <summary>
		/// Returns false and saves nothing when the item has no overrides and the list is empty. If
		/// the item was redefined but the list is empty, RemoveAll clears the flag and Save then
		/// removes the stored property. Each replayed Add sets HasRedefined again.
		/// </summary>
		public bool LoadAndSave(PersistPermissions permissions)
		{
			bool res = HasRedefined || permissions.PermissionsList.Count > 0;
			if (res)
			{
				RemoveAll();

				foreach (PersistPermissions.PersistPermission persistPermission in permissions.PermissionsList)
					Add(persistPermission);

				Save();
			}

			return res;
		}

		public void SaveRTChanges()
		{
			// The timestamp is taken before saving and goes to the settings service with a
			// snapshot of the non-default entries.
			System.DateTime utcNow = _settingsService.DateTimeUtcNow;
			Save();
			_settingsService.SaveSettings(Parent.ID, SettingsType.Permissions, utcNow, new PersistPermissions(this));
		}

		public void SaveChanges(string action)
		{
			Save();
			Parent.ApplyChange(action);
		}

		/// <summary>
		/// For FB and template items, the rights come only from an FB object implementing
		/// IFBRights; otherwise the list stays empty. The system root takes every project right,
		/// and other types keep only the rights whose flags fit their object type.
		/// </summary>
		public void Load()
		{
			RightsList.Clear();

			if (Parent.ObjectType == EObjectType.otGenericFB || Parent.ObjectType == EObjectType.eTemplate)
			{
				if (Parent.FBObject is IFBRights fb)
				{
					RightsList.AddRange(fb.GetRights());
					return;
				}
			}
			else if (Parent.ObjectType == EObjectType.otSystemRoot)
			{
				foreach (RightDefinition right in Parent.Project.RightsList)
					RightsList.Add(right);
			}
			else
			{
				foreach (RightDefinition right in Parent.Project.RightsList)
					if (SelbeLia.Common.Rights.IsRightUsedForItem(Parent.ObjectType, right.Flags))
						RightsList.Add(right);
			}
		}

		/// <summary>
		/// Both properties are set to null when empty or not redefined, which removes them. The
		/// system root also pushes every value into its FB object.
		/// </summary>
		private void Save()
		{
			Parent.Properties.SetProperty(CatID.Objects, (int)PropID.Objects.PermissionsObject,
				HasRedefined ? _permissions : null);
			Parent.Properties.SetProperty(CatID.General, (int)PropID.General.RedefinedPermissionComment,
				!string.IsNullOrEmpty(Comment) ? Comment : null);

			if (Parent is SystemRootHlp)
				SaveToSystem();
		}

		/// <summary>
		/// Reads each right for each post from the root's FB object, so the copy covers rights
		/// times posts. For example, 3 rights and 7 posts give 21 entries.
		/// </summary>
		private void LoadFromSystem()
		{
			SystemRootHlp parent = (SystemRootHlp) Parent;
			IPermissions sys = (IPermissions) parent.FBObject;
			PostsHlp postsHlp = parent.Posts;

			foreach (RightDefinition right in RightsList)
			{
				foreach (PostsHlp.PostHlp post in postsHlp)
				{
					sys.GetPermission(GetStringFromGuid(right.ID), right.Param, post.ID, out uint permission, out int isDefault);
					_permissions.AddPermission(GetStringFromGuid(right.ID), right.Param, post.ID, permission);
				}
			}
		}

		/// <summary>
		/// Reads each value back through GetPermission, so defaults are included, and writes it to
		/// the FB object for every right and post.
		/// </summary>
		private void SaveToSystem()
		{
			SystemRootHlp parent = (SystemRootHlp) Parent;
			IPermissions sys = (IPermissions) parent.FBObject;
			PostsHlp postsHlp = parent.Posts;

			foreach (RightDefinition right in RightsList)
			{
				foreach (PostsHlp.PostHlp post in postsHlp)
				{
					GetPermission(right.ID, right.Param, post.ID, out uint permission, out bool isDefault);
					sys.AddPermission(GetStringFromGuid(right.ID), right.Param, post.ID, permission);
				}
			}
		}
	}

	/// <summary>
	/// XML snapshot of an item's overrides, used by SaveRTChanges and replayed by LoadAndSave.
	/// </summary>
	[SerializationType(SerializationType.Xml)]
	public class PersistPermissions
	{
		public PersistPermissions()
		{
		}

		/// <summary>
		/// An item that is not redefined yields an empty list. Posts come from the project's system
		/// root, not from the item, and only non-default values are kept.
		/// </summary>
		public PersistPermissions(PermissionsHlp permissionsHlp)
		{
			PermissionsList = new System.Collections.Generic.List<PersistPermission>();

			if (!permissionsHlp.HasRedefined)
				return;

			PostsHlp postsHlp = permissionsHlp.Parent.Project.SystemTreeRootItem.Posts;

			foreach (RightDefinition right in permissionsHlp.RightsList)
			{
				foreach (PostsHlp.PostHlp post in postsHlp)
				{
					permissionsHlp.GetPermission(right.ID, right.Param, post.ID, out uint permission, out bool isDefault);

					if (!isDefault)
						PermissionsList.Add(new PersistPermission(right.ID, right.Param, post.ID, permission));
				}
			}
		}

		/// <summary>
		/// The parameterless constructor leaves this null. LoadAndSave reads its Count, so the list
		/// must be filled before that call.
		/// </summary>
		[XmlArray]
		public System.Collections.Generic.List<PersistPermission> PermissionsList;

		[SerializationType(SerializationType.Xml)]
		public class PersistPermission
		{
			public PersistPermission()
			{
			}

			public PersistPermission(Guid id, string param, int postID, uint permission)
			{
				// Stores the GUID in the same braced upper-case form used as the permissions key.
				Name = PermissionsHlp.GetStringFromGuid(id);
				Param = param;
				PostID = postID;
				Permission = permission;
			}

			[XmlAttribute]
			public string Name;

			[XmlAttribute]
			public string Param;

			[XmlAttribute]
			public int PostID;

			[XmlAttribute]
			public uint Permission;

			/// <summary>
			/// Guid.Parse throws a FormatException if Name is not a valid GUID string.
			/// </summary>
			public Guid ID => PermissionsHlp.GetGuidFromString(Name);
		}
	}
}
