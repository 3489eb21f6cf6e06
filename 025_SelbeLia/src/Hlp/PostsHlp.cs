/*
 * Holds the system's posts and roles in a dictionary keyed by name. It exposes them to COM through
 * IPostsCOM, where lookups go by name or ID, and to .NET as an enumeration of PostHlp. Roles carry
 * a list of post IDs, and their worktime flag and priority are derived from those posts. Saving
 * goes through SystemRoot.SavePosts; both save paths then remove, on every computer, operators
 * whose Post is null. PersistPosts and PersistPost mirror the posts for XML storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.Types;
using SelbeLia.Config;
using SelbeLia.Interfaces;
using SelbeLia.Services;
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
	public class PostsHlp : IPostsCOM, IEnumerable<PostsHlp.PostHlp>
	{
		public PostsHlp(SystemRootHlp systemRoot, PersistPosts persistPosts)
		{
			SystemRoot = systemRoot;
			SettingsService = systemRoot.Project.GetService<ISettingsService>();
			Load(persistPosts);
		}

		public ISettingsService SettingsService { get; }
		public SystemRootHlp SystemRoot { get; }

		/// <summary>
		/// Each of these builds a new list on every call, so callers can sort or change it without
		/// touching the dictionary.
		/// </summary>
		public List<PostHlp> AllPostsList => _postsByName.Values.ToList();
		public List<PostHlp> PostsList => _postsByName.Values.Where(x => x.IsPost).ToList();
		public List<PostHlp> RolesList => _postsByName.Values.Where(x => x.IsRole).ToList();

		/// <summary>
		/// Sorts by descending priority, and on equal priority posts come before roles. For
		/// example, post priority 3, role priority 3 and post priority 1 sort as post 3, role 3,
		/// post 1.
		/// </summary>
		public List<PostHlp> SortedAllPostsList
		{
			get
			{
				var adminsAndUsers = AllPostsList;

				adminsAndUsers.Sort((x, y) =>
				{
					int xPriority = x.PriorityIndex;
					int yPriority = y.PriorityIndex;

					if (xPriority > yPriority)
						return -1;
					else if (xPriority < yPriority)
						return 1;
					else if (x.IsPost)
					{
						if (!y.IsPost)
							return -1;
						else
							return 0;
					}
					else
					{
						if (!y.IsPost)
							return 0;
						else
							return 1;
					}
				});
				return adminsAndUsers;
			}
		}

		/// <summary>
		/// Scans upward from 101 for the first unused ID. With 101 and 102 taken, it returns 103.
		/// The admin ID 100 lies below the start, so it is never handed out.
		/// </summary>
		public int NextID
		{
			get
			{
				int newId = 101;

				while (this.Any(x => x.ID == newId))
					newId++;

				return newId;
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for an unknown name; TryGetPost is the non-throwing form.
		/// </summary>
		public PostHlp this[string name]
        {
            get
            {
                return _postsByName[name];
            }
		}

		/// <summary>
		/// Linear search that throws InvalidOperationException when no post has this ID.
		/// </summary>
		public PostHlp this[int id] => this.First(x => x.ID == id);

		public bool TryGetPost(string name, out PostHlp post) => _postsByName.TryGetValue(name, out post);
		public bool TryGetPost(int id, out PostHlp post) => (post = this.FirstOrDefault(x => x.ID == id)) != null;

		/// <summary>
		/// Replaces everything with posts 1 to 6 plus the admin post. Only the first four use
		/// worktime. The result is saved at once.
		/// </summary>
		public void Initialize()
		{
			RemoveAll();
			Add(1, "Просмотр", true);
			Add(2, "Оператор", true);
			Add(3, "Старший оператор", true);
			Add(4, "Начальник смены", true);
			Add(5, "Начальник цеха", false);
			Add(6, "Диспетчер", false);
			Add(AdminID, AdminName, false);
			Save();
		}

		/// <summary>
		/// Every Add overload overwrites any entry with the same name. IDs are not checked for
		/// duplicates.
		/// </summary>
		public void Add(PostHlp post)
		{
			_postsByName[post.Name] = post;
		}

		public void Add(PersistPosts.PersistPost post)
		{
			// The persisted RolePostIDs list is attached as is, not copied.
			_postsByName[post.Name] = new PostHlp(this, post.ID, post.Name, post.UseWorktime, post.PostType) { RolePostIDs = post.RolePostIDs };
		}

		public void Add(string name, bool useWorktime)
		{
			_postsByName[name] = new PostHlp(this, NextID, name, useWorktime);
		}

		public void Add(int id, string name, bool useWorktime)
		{
			_postsByName[name] = new PostHlp(this, id, name, useWorktime);
		}

		public void AddRole(int id, string name)
		{
			_postsByName[name] = new PostHlp(this, id, name, false, PostType.Role);
		}

		public void AddRole(int id, string name, List<int> rolePostIDs)
		{
			_postsByName[name] = new PostHlp(this, id, name, false, PostType.Role) { RolePostIDs = rolePostIDs };
		}

		public bool Remove(string name)
		{
			// Returns false for an unknown name and for the admin post, which can never be
			// removed.
			return _postsByName.TryGetValue(name, out PostHlp post) && !post.IsAdmin && _postsByName.Remove(name);
		}

		public void RemoveAll()
		{
			_postsByName.Clear();
		}

		public void LoadAndSave(PersistPosts posts)
		{
			Load(posts);
			Save();
		}

		/// <summary>
		/// The timestamp is taken before saving, as in the permissions helper. Operators left
		/// without a post are then removed with a runtime save.
		/// </summary>
		public void SaveRTChanges()
		{
			System.DateTime utcNow = SettingsService.DateTimeUtcNow;
			Save();
			SettingsService.SaveSettings(SystemRoot.ID, SettingsType.Posts, utcNow, new PersistPosts(this));
			CheckRTUsers();
		}

		public void SaveChanges(string action)
		{
			Save();
			SystemRoot.ApplyChange(action);
			CheckUsers();
		}

		/// <summary>
		/// A null list leaves the current posts untouched, so the constructor with an empty
		/// PersistPosts starts with no posts.
		/// </summary>
		private void Load(PersistPosts posts)
		{
			if (posts.PostsList == null)
				return;

			RemoveAll();

			foreach (PersistPosts.PersistPost persistPost in posts.PostsList)
				Add(persistPost);
		}

		private void Save()
		{
			SystemRoot.SavePosts(this);
		}

		/// <summary>
		/// Removes each operator whose Post is null, and saves a computer's operators once, only if
		/// at least one was removed.
		/// </summary>
		private void CheckUsers()
		{
			foreach (ComputerHlp computer in SystemRoot.Project.Computers)
			{
				OperatorsHlp operators = computer.Operators;
				bool operatorsChanged = false;

				foreach (OperatorsHlp.OperatorHlp @operator in operators.UsersList)
				{
					if (@operator.Post == null)
					{
						operators.Remove(@operator.Name);

						if (!operatorsChanged)
							operatorsChanged = true;
					}
				}

				if (operatorsChanged)
					operators.SaveChanges("Изменение операторов");
			}
		}

		/// <summary>
		/// Same cleanup as CheckUsers, but each changed computer is saved through SaveRTChanges
		/// instead of SaveChanges.
		/// </summary>
		private void CheckRTUsers()
		{
			foreach (ComputerHlp computer in SystemRoot.Project.Computers)
			{
				OperatorsHlp operators = computer.Operators;
				bool operatorsChanged = false;

				foreach (OperatorsHlp.OperatorHlp @operator in operators.UsersList)
				{
					if (@operator.Post == null)
					{
						operators.Remove(@operator.Name);

						if (!operatorsChanged)
							operatorsChanged = true;
					}
				}

				if (operatorsChanged)
					operators.SaveRTChanges();
			}
		}

		#region IEnumerable Members

		/// <summary>
		/// The COM enumerator yields post names, while the generic enumerator below yields PostHlp
		/// objects.
		/// </summary>
		IEnumerator IPostsCOM.GetEnumerator()
		{
			return _postsByName.Keys.GetEnumerator();
		}

		/// <summary>
		/// Goes through the name indexer, so an unknown name throws.
		/// </summary>
		void IPostsCOM.GetPost(string bstrName, out int pnID, out bool pbUseWorktime)
		{
			var post = this[bstrName];
			pnID = post.ID;
			pbUseWorktime = post.UseWorktime;
		}

		string IPostsCOM.GetPostByID(int nID) => this.FirstOrDefault(x => x.ID == nID)?.Name;

		/// <summary>
		/// Returns -1 when no post has this ID; a found post with no computed priority also gives
		/// -1.
		/// </summary>
		int IPostsCOM.GetPriorityIndex(int nID) => this.FirstOrDefault(x => x.ID == nID)?.PriorityIndex ?? -1;

		/// <summary>
		/// Returns 0 for a post, 1 for any other type, and -1 when the ID is unknown.
		/// </summary>
		int IPostsCOM.GetPostType(int nID) => this.FirstOrDefault(x => x.ID == nID) is PostHlp post ? (post.IsPost ? 0 : 1) : -1;

		/// <summary>
		/// Returns a buffer from COM.MarshalInt32s holding the role's post IDs. An unknown ID or an
		/// empty list gives IntPtr.Zero with a count of 0.
		/// </summary>
		IntPtr IPostsCOM.GetRolePostIDs(int nID, out int pnCount)
		{
			var post = this.FirstOrDefault(x => x.ID == nID);

			if (post != null && post.RolePostIDs.Count > 0)
			{
				int[] postIds = post.RolePostIDs.ToArray();

				pnCount = postIds.Length;

				IntPtr ptr = COM.MarshalInt32s(postIds);

				return ptr;
			}
			else
			{
				pnCount = 0;
				return IntPtr.Zero;
			}
		}

		public IEnumerator<PostHlp> GetEnumerator()
        {
            return _postsByName.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

		#endregion

        public const int MinRoleID = 1000;
        public const int AdminID = 100;
        public const string AdminName = "Разработчик";

        /// <summary>
        /// Names are the unique key; two entries may still share an ID, and ID lookups return the
        /// first one enumerated.
        /// </summary>
        private readonly Dictionary<string, PostHlp> _postsByName = new Dictionary<string, PostHlp>();

		public class PostHlp
		{
			private bool _useWorktime;
			private List<int> _rolePostIDs;
			/// <summary>
			/// -2 marks a priority not yet computed. -1 is a real result meaning "no priority".
			/// </summary>
			private int _priorityIndex = -2;

			/// <summary>
			/// Copy constructor that can rename. The copy shares the source's RolePostIDs list and
			/// takes its current UseWorktime, which for a role is the derived value.
			/// </summary>
			public PostHlp(PostHlp post, string newName = null)
			{
				PostsHlp = post.PostsHlp;
				Name = newName ?? post.Name;
				ID = post.ID;
				UseWorktime = post.UseWorktime;
				PostType = post.PostType;
				RolePostIDs = post.RolePostIDs;
			}

			public PostHlp(PostsHlp postsHlp, int id, string name, bool useWorktime, PostType postType = PostType.Post)
			{
				PostsHlp = postsHlp;
				ID = id;
				Name = name;
				UseWorktime = useWorktime;
				PostType = postType;
			}

			public bool IsAdmin => ID == AdminID;
			public PostsHlp PostsHlp { get; }
			public int ID { get; }
			public string Name { get; }
			public bool UseWorktime
			{
				get { 
					// A role's value is derived: it is true only if some listed ID resolves to a
					// post of type Post that uses worktime. For roles, the setter's value is
					// ignored.
					if (PostType == PostType.Post)
						return _useWorktime;
					else
					{
						foreach (int rolePostId in RolePostIDs)
							if (PostsHlp.TryGetPost(rolePostId, out PostHlp post) && post.UseWorktime && post.PostType == PostType.Post)
								return true;
						
						return false;
					}
				}
				set { _useWorktime = value; }
			}
			public PostType PostType { get; }
			public int PriorityIndex
			{
				get
				{
					// Computed once and cached, so later changes to posts or roles are not
					// reflected until UpdatePriorityIndex is called.
					if (_priorityIndex <= -2)
						return _priorityIndex = GetPriorityIndex();

					return _priorityIndex;
				}
			}

			public bool IsPost => PostType == PostType.Post;
			public bool IsRole => PostType == PostType.Role;
			/// <summary>
			/// A role counts as active only while it lists at least one post ID.
			/// </summary>
			public bool IsActive => PostType == PostType.Post || RolePostIDs.Count > 0;

			public List<int> RolePostIDs
			{
				// Created empty on first read, so RolePostIDs is never null for callers.
				get => _rolePostIDs ?? (_rolePostIDs = new List<int>());
				set => _rolePostIDs = value;
			}

			public IPostSecuritySettings Settings => PostsHlp.SettingsService.SecurityService.PostsSettings.GetPostSettings(ID);

			public void UpdatePriorityIndex()
			{
				_priorityIndex = GetPriorityIndex();
			}

			/// <summary>
			/// A role takes the smallest positive priority among the posts it lists, ignoring
			/// unknown IDs and values of 0 or below. Listed posts with priorities 5 and 2 give 2.
			/// With no usable post, the result is -1.
			/// </summary>
			private int GetPriorityIndex()
			{
				if (IsPost)
					return GetPostPriorityIndex();
				else
				{
					if (RolePostIDs.Count < 1)
						return -1;

					int minPriority = -1;

					foreach (int postId in RolePostIDs)
					{
						if (PostsHlp.TryGetPost(postId, out PostHlp post))
						{
							int postPriority = post.PriorityIndex;

							if (postPriority > 0)
							{
								if ((minPriority < 1) || (postPriority < minPriority))
									minPriority = postPriority;
							}
						}
					}

					return minPriority;
				}
			}

			/// <summary>
			/// The first post enumerated gets the highest value, which equals the number of posts,
			/// and the last gets 1. With posts A, B and C in dictionary order, A gets 3 and C gets
			/// 1. A post not found gives -1.
			/// </summary>
			private int GetPostPriorityIndex() // вычисление индекса приоритета по указанной профессии
			{
				var adminsAndUsers = PostsHlp.PostsList;
				int adminsAndUsersPriority = adminsAndUsers.Count;

				foreach (var user in adminsAndUsers)
				{
					if (user.ID == ID)
						return adminsAndUsersPriority;

					adminsAndUsersPriority--;
				}

				return -1;
			}

			public override string ToString()
			{
				return Name;
			}
		}
	}

	/// <summary>
	/// XML form of the whole post and role set, built from AllPostsList.
	/// </summary>
	[SerializationType(SerializationType.Xml)]
	[PropertyAttribute("PropID", 25)]
	public class PersistPosts : ItemSettingsBase<PersistPosts>
	{
		public PersistPosts()
		{
		}

		public PersistPosts(PostsHlp postsHlp)
		{
			List<PostsHlp.PostHlp> all = postsHlp.AllPostsList;
			PostsList = new List<PersistPost>(all.Count);

			foreach (PostsHlp.PostHlp post in all)
			{
				PostsList.Add(new PersistPost(post));
			}
		}

		[XmlArray]
		public List<PersistPost> PostsList;

		[SerializationType(SerializationType.Xml)]
		public class PersistPost
		{
			public PersistPost()
			{
			}

			/// <summary>
			/// For roles, UseWorktime stores the derived value. RolePostIDs shares the post's list
			/// rather than copying it.
			/// </summary>
			public PersistPost(PostsHlp.PostHlp post)
			{
				ID = post.ID;
				Name = post.Name;
				UseWorktime = post.UseWorktime;
				PostType = post.PostType;
				RolePostIDs = post.RolePostIDs;
			}

			[XmlAttribute]
			public int ID;

			[XmlAttribute]
			public string Name;

			[XmlAttribute]
			public bool UseWorktime;

			[XmlAttribute]
			public PostType PostType;

			[XmlArray]
			public List<int> RolePostIDs;
		}
	}
}
