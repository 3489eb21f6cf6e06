/*
 * Keeps one computer's operator accounts in a dictionary keyed by name. Each account is linked to
 * the posts of the parent system root and to the computer's worktimes. Load clears the dictionary
 * and rebuilds it from a PersistUsers snapshot, and every save goes through Computer.SaveUsers.
 * The runtime save paths then check that the logged-in user on this computer still exists, is not
 * locked and has a post, and log off otherwise. OperatorHlp objects reach posts and worktimes
 * through their UsersHlp back-reference. Passwords are stored as hash strings, and an empty string
 * stands for no password.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml.Serialization;
using SelbeLia.Services;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Types;
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
    /// <summary>
    /// Enumerating through IEnumerable yields OperatorHlp objects, while the IUsersCOM enumerator
    /// yields only the user names.
    /// </summary>
    public class OperatorsHlp : IUsersCOM, IEnumerable<OperatorsHlp.OperatorHlp>
    {
        /// <summary>
        /// Keyed by Name with the default case-sensitive comparer. Every Add overload writes
        /// through the indexer, so adding a user whose name already exists replaces the old entry
        /// instead of throwing.
        /// </summary>
        private readonly Dictionary<string, OperatorHlp> _usersByName = new Dictionary<string, OperatorHlp>();

        public OperatorsHlp(ComputerHlp computer, PersistUsers persistUsers)
        {
            Computer = computer;
            // The cast expects the computer's parent to be the system root; any other parent type
            // throws InvalidCastException here.
            Posts = ((SystemRootHlp)Computer.Parent).Posts;
            Worktimes = computer.Worktimes;
            SettingsService = computer.Project.GetService<ISettingsService>();
            // Loading comes last so that every dependency is assigned before users are created. A
            // snapshot with a null UsersList leaves the collection empty.
            Load(persistUsers);
        }

        public ISettingsService SettingsService { get; }

        public ComputerHlp Computer { get; }
        public PostsHlp Posts { get; }
        public WorktimesHlp Worktimes { get; }

        /// <summary> Все Пользователи </summary>
        public List<OperatorHlp> UsersList => _usersByName.Values.ToList();

        /// <summary> Активные пользователи </summary>
        public List<OperatorHlp> ActiveUsersList => ActiveUsers.ToList();

        /// <summary>
        /// Filters again on every enumeration. A user counts as active only when its post exists
        /// and is itself active.
        /// </summary>
        public IEnumerable<OperatorHlp> ActiveUsers => this.Where(x => x.IsActive);

        public string[] Names => this.Select(x => x.Name).ToArray();

        /// <summary>
        /// Scans upward from 1 and returns the smallest positive ID no user has. For IDs 1, 2 and 4
        /// it returns 3, and for an empty collection it returns 1.
        /// </summary>
        public int NextID
        {
            get
            {
                int nextID = 1;
                var users = _usersByName.Values.ToList();
                while (users.Any(x => x.Id == nextID))
                {
                    nextID++;
                }
                return nextID;
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; TryGetUser returns null instead.
        /// </summary>
        public OperatorHlp this[string name] => _usersByName[name];
        /// <summary>
        /// Returns null when the name is absent; a null name makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public OperatorHlp TryGetUser(string name)
        {
            OperatorHlp  hlp;
            _usersByName.TryGetValue(name, out hlp);
            return hlp;
        }

        /// <summary>
        /// Searches all users in order. If several share an ID the first in dictionary order wins,
        /// and null comes back when none match.
        /// </summary>
        public OperatorHlp TryGetUser(int id) => _usersByName.Values.FirstOrDefault(x => x.Id == id);
        #region Usersage
        /// <summary>
        /// Seeds the account with ID 1 and post 100, which IsAdminPost treats as the administrator
        /// post, then persists it. Its Password stays null, so CheckPassword accepts an empty
        /// password for it.
        /// </summary>
        public void Initialize()
        {
            Add(1, "sa", 100);
            Save();
        }
        public void Add(OperatorHlp user) => _usersByName[user.Name] = user;

        public void Add(PersistUsers.PersistUser user) =>
            _usersByName[user.Name] = new OperatorHlp(this, user.ID, user.Name, user.PostID)
            {
                WorktimesString = user.Worktimes,
                Password = user.Password,
                OldPasswords = user.OldPasswords,
                TimeChangedPassword = user.TimeChangedPassword,
                IsResetPassword = user.IsResetPassword,
                IsLocked = user.IsLocked,
                TimeUnlock = user.TimeUnlock,
                UserInfo = user.UserInfo,
                WorkingDaysInterval = user.WorkingDaysInterval,
                SettingsByName = user.SettingsByName,
            };

        public void Add(int id, string name, int postID) => 
                       _usersByName[name] = new OperatorHlp(this, id, name, postID);
        /// <summary>
        /// Assigns the next free ID and hashes the password unless passwordIsHash says it is
        /// already a hash. The PostName initializer resolves the post by name and throws
        /// ArgumentException if it is unknown. That happens before the dictionary assignment, so no
        /// user is added in that case.
        /// </summary>
        public void Add(string name, string password, string postName, bool passwordIsHash = false) => 
                       _usersByName[name] = new OperatorHlp(this, NextID, name, 0, string.Empty, 
                       !passwordIsHash ? GetPasswordHash(password) : password) { PostName = postName };
        public bool Remove(string name) => _usersByName.Remove(name);
        public void RemoveAll() => _usersByName.Clear();

        /// <summary>
        /// Пересоздание пользователей и сохранение в конфиг.
        /// </summary>
        /// <param name="users">Сохраненные данные о пользователях</param>
        public void LoadAndSave(PersistUsers users)
        {
            Load(users);
            Save();
            // Runs after saving so that a logged-in user who was removed, locked or left without a
            // post is logged off.
            CheckCurrentUser();
        }

        /// <summary>
        /// Пересоздание пользователей без сохранения в конфиг.
        /// </summary>
        /// <param name="users">Сохраненные данные о пользователях</param>
        public void Restore(PersistUsers users)
        {
            Load(users);
            Save();
        }

        /// <summary>
        /// Сохранение в рантайме (с проверкой на пустую конфигурацию)
        /// </summary>
        public void SaveRTChanges()
        {
            // The timestamp is taken before Save runs and is what SaveSettings receives.
            var prevTimeChanged = SettingsService.DateTimeUtcNow;
            Save();
            // A new PersistUsers snapshot of the current collection is handed to the settings
            // service.
            SettingsService.SaveSettings(Computer.ID, SettingsType.Users, prevTimeChanged, new PersistUsers(this));
            CheckCurrentUser();
        }

        /// <summary>
        /// Сохранение в конфигурации (когда изменения сделаны со стороны)
        /// </summary>
        /// <param name="action"></param>
        public void SaveChanges(string action)
        {
            Save();
            Computer.ApplyChange(action);
        }


        /// <summary>
        /// Загрузка из файла с создаением объектов
        /// </summary>
        /// <param name="users">Сохраненные данные о пользователях</param>
        public void Load(PersistUsers users)
        {
            // A snapshot without a user list is ignored and existing users stay. An empty list, by
            // contrast, removes all users.
            if (users.UsersList == null) return;

            RemoveAll();
            foreach (PersistUsers.PersistUser user in users.UsersList)
            {
                Add(user);
            }
        }

        /// <summary>
        /// Every save path ends here and writes through the owning computer.
        /// </summary>
        private void Save() => Computer.SaveUsers(this);

        /// <summary>
        /// Acts only when this collection belongs to the computer currently running, and does
        /// nothing if no current user name is set. It logs off when that name no longer resolves,
        /// the user is locked, or its PostId matches no post.
        /// </summary>
        private void CheckCurrentUser()
        {
            var current = Computer.Project.CurrentComputer;
            if (current == null || current.ID != Computer.ID)
                return;
            var curUserName = current.RTPermissions?.CurrentUser;
            if (string.IsNullOrEmpty(curUserName))
                return;
            var curUser = TryGetUser(curUserName);
            if (curUser == null || curUser.IsLocked || curUser.Post == null)
                RT.RTManager.Instance.DoSystemAction(ESysActionType.satLogoff, null, 1);
        }
        #endregion

        #region user properties

        /// <summary>
        /// Name and Id are fixed after construction. A renamed user is therefore a new object made
        /// by the copy constructor with newName, and it must be stored under the new key with the
        /// old key removed.
        /// </summary>
        public class OperatorHlp
        {
            private DatesInterval _workingDaysInterval;
            private Dictionary<string, string> _settingsByName;
            /// <summary>
            /// Copies every value but shares references. The OldPasswords array and the
            /// SettingsByName dictionary (created on demand by the source's getter) are the same
            /// instances in both users, so a change to one user's settings also shows in the
            /// other's.
            /// </summary>
            public OperatorHlp(OperatorHlp user, string newName = null)
            {
                UsersHlp = user.UsersHlp;
                Id = user.Id;
                Name = newName ?? user.Name;
                PostId = user.PostId;
                WorktimesString = user.WorktimesString;
                Password = user.Password;
                OldPasswords = user.OldPasswords;
                IsResetPassword = user.IsResetPassword;
                IsLocked = user.IsLocked;
                UserInfo = user.UserInfo;
                TimeChangedPassword = user.TimeChangedPassword;
                TimeUnlock = user.TimeUnlock;
                WorkingDaysInterval = user.WorkingDaysInterval;
                SettingsByName = user.SettingsByName;
            }
            /// <summary>
            /// Leaves Password and WorktimesString null. CheckPassword then treats the password as
            /// empty, and Worktimes returns an empty array.
            /// </summary>
            public OperatorHlp(OperatorsHlp usersHlp, int id, string name, int postID)
            {
                UsersHlp = usersHlp;
                Id = id;
                Name = name;
                PostId = postID;
            }
            public OperatorHlp(OperatorsHlp usersHlp, int id, string name, int postID, string worktimes, string password) : this(usersHlp, id, name, postID)
            {
                WorktimesString = worktimes;
                Password = password;
            }

            public OperatorsHlp UsersHlp { get; }

            public ComputerHlp Computer => UsersHlp.Computer;

            /// <summary>
            /// Looked up on every access. Returns null when PostId matches no post, for example
            /// after a failed PostName assignment set it to 0.
            /// </summary>
            public PostsHlp.PostHlp Post => UsersHlp.Posts.FirstOrDefault(x => x.ID == PostId);

            /// <summary>
            /// Post ID 100 is the one Initialize gives to the seeded account.
            /// </summary>
            public bool IsAdminPost => PostId == 100;

            public bool IsActive => Post?.IsActive ?? false;

            public string Name { get; }

            public int Id { get; }

            public int PostId { get; set; }

            public string WorktimesString { get; set; }

            public string Password { get; set; }

            public string[] OldPasswords { get; set; }

            // Время последней смены пароля
            public DateTime TimeChangedPassword { get; set; }

            // Нужно или нет сбросить пароль пользователя
            public bool IsResetPassword { get; set; }

            //Пользователь заблокирован на вход в систему (true), иначе - false
            public bool IsLocked { get; set; }

            // Время разблокировки пользователя
            public DateTime TimeUnlock { get; set; }

            // Дополнительная, произвольная, информация о пользователе
            public string UserInfo { get; set; }

            /// <summary>
            /// Created empty on first read, so the getter never returns null, even after null was
            /// assigned.
            /// </summary>
            public DatesInterval WorkingDaysInterval
            {
                get => _workingDaysInterval ?? (_workingDaysInterval = new DatesInterval());
                set => _workingDaysInterval = value;
            }

            /// <summary>
            /// Same lazy creation as WorkingDaysInterval: assigning null yields a new empty
            /// dictionary on the next read.
            /// </summary>
            public Dictionary<string, string> SettingsByName
            {
                get => _settingsByName ?? (_settingsByName = new Dictionary<string, string>());
                set => _settingsByName = value;
            }

            /// <summary>
            /// Null when the user's post does not use worktimes. Otherwise it is the first of the
            /// user's worktimes that is currently active, or null if none is.
            /// </summary>
            public WorktimesHlp.WorktimeHlp ActiveWorktime => Post.UseWorktime
                ? Worktimes.FirstOrDefault(x => x.IsActive)
                : null;

            public WorktimesHlp.WorktimeHlp[] ActiveWorktimes => Post.UseWorktime
                ? Worktimes.Where(x => x.IsActive).ToArray()
                : new WorktimesHlp.WorktimeHlp[] { };

            /// <summary>
            /// Membership is stored as a string of IDs, each wrapped in '#'; worktimes 3 and 12
            /// give "#3##12#". The getter keeps worktimes whose "#ID#" occurs in that string, so ID
            /// 1 does not match "#12#". The setter rewrites the whole string, and an empty array
            /// yields an empty string.
            /// </summary>
            public WorktimesHlp.WorktimeHlp[] Worktimes
            {
                get => string.IsNullOrEmpty(WorktimesString)
                    ? new WorktimesHlp.WorktimeHlp[] { }
                    : UsersHlp.Worktimes.Where(worktime => WorktimesString.Contains("#" + worktime.ID + "#"))
                    .ToArray();
                set => WorktimesString = value.Aggregate("", (s, worktime) => s + "#" + worktime.ID + "#");
            }

            /// <summary>
            /// Reading uses the Posts indexer with PostId. Setting looks the post up by name; on
            /// failure PostId becomes 0 before ArgumentException is thrown, so the user ends up
            /// with no post.
            /// </summary>
            public string PostName
            {
                get => UsersHlp.Posts[PostId].Name;
                set
                {
                    PostsHlp.PostHlp postHlp;
                    if (UsersHlp.Posts.TryGetPost(value, out postHlp))
                    {
                        PostId = postHlp.ID;
                    }
                    else
                    {
                        PostId = 0;
                        throw new ArgumentException("Должность не найдена : " + value);
                    }
                }
            }

            public string TimeChangedPasswordLocalStr => TimeHlp.GetReadableDateTimeLocal(TimeChangedPassword);

            public string TimeUnlockLocalStr => TimeHlp.GetReadableDateTimeLocal(TimeUnlock);

            /// <summary>
            /// Hashes the candidate and compares the hash strings. A null stored password counts as
            /// empty, and an empty candidate hashes to empty. So a user without a password accepts
            /// only an empty or null input.
            /// </summary>
            public bool CheckPassword(string password)
            {
                var hash = Password??string.Empty;
                return hash == GetPasswordHash(password);
            }

            public void SetPassword(string password) => Password = GetPasswordHash(password);

            public override string ToString() => Name;
        }

        #endregion

        /// <summary>
        /// Null and empty count as equal, so two unset passwords match.
        /// </summary>
        public static bool ComparePasswords(string one, string two)
            => one == two || (string.IsNullOrEmpty(one) && string.IsNullOrEmpty(two));

        /// <summary>
        /// Null and empty both map to an empty string rather than a hash, which is how a blank
        /// password is represented.
        /// </summary>
        public static string GetPasswordHash(string password)
            => string.IsNullOrEmpty(password) ? string.Empty : CryptHlp.SHA.GenerateHashString(password);
        public string GetUserInfo(string password) => SettingsService.SecurityService.GetUserInfo(password);

        /// <summary>
        /// Joins the entries with '|', giving "a||b" for {"a", "", "b"}. It returns empty when
        /// every entry is null or empty, and also for an empty array, since All is true when there
        /// are no elements.
        /// </summary>
        public static string CombinePasswords(string[] passwords)
        {
            if (passwords.All(string.IsNullOrEmpty))
                return string.Empty;
            var result = passwords[0];
            for (int i = 1; i < passwords.Length; i++)
                result += "|" + passwords[i];
            return result;
        }

        #region grant

        /// <summary>
        /// Without runtime permissions every user is returned. Otherwise only users whose post
        /// passes TestPermission for the given right are returned.
        /// </summary>
        public IEnumerable<OperatorHlp> GetUsers(Guid rightGuid)
        {
            var rtPermissions = Computer.RTPermissions;
            return rtPermissions != null 
                ? this.Where(x => rtPermissions.TestPermission(rightGuid, null, x.PostId))
                : this;
        }

        /// <summary>
        /// Same filter, except that the given user, compared by reference, is always included when
        /// permissions exist.
        /// </summary>
        public IEnumerable<OperatorHlp> GetUsers(Guid rightGuid, OperatorHlp user)
        {
            var rtPermissions = Computer.RTPermissions;
            return rtPermissions != null
                ? this.Where(x => x == user || 
                rtPermissions.TestPermission(rightGuid, null, x.PostId))
                : this;
        }

        //Пользователи с уровнем доступа не ниже уровню выбранного пользователя
        public static IEnumerable<OperatorHlp> GetUsersAbove(OperatorHlp user)
            => user.UsersHlp.Where(x => x.PostId >= user.PostId || (x.Post?.IsAdmin ?? false));

        //Пользователи с уровнем доступа не выше уровню выбранного пользователя
        public static IEnumerable<OperatorHlp> GetUsersBelow(OperatorHlp user)
            => user.UsersHlp.Where(x => x.PostId <= user.PostId);

        #endregion

        #region IUsersCOM

        /// <summary>
        /// Yields user names, unlike the generic enumerator, which yields OperatorHlp objects.
        /// </summary>
        IEnumerator IUsersCOM.GetEnumerator() => _usersByName.Keys.GetEnumerator();

        /// <summary>
        /// Goes through the indexer, so an unknown name throws KeyNotFoundException. The password
        /// handed out is the stored hash string.
        /// </summary>
        void IUsersCOM.GetUser(string bstrName, out int plID, out int pnPostID, 
            out string pbstrWorktime, out string pbstrPassword)
        {
            var usersHlp = this[bstrName];
            plID = usersHlp.Id;
            pnPostID = usersHlp.PostId;
            pbstrWorktime = usersHlp.WorktimesString;
            pbstrPassword = usersHlp.Password;
        }

        /// <summary>
        /// Returns null when no user has the ID.
        /// </summary>
        string IUsersCOM.GetUserByID(int nID) => this.FirstOrDefault(x => x.Id == nID)?.Name;

        #endregion

        #region Implementation of IEnumerable

        /// <summary>
        /// Order follows the dictionary, which is not sorted by ID or name.
        /// </summary>
        public IEnumerator<OperatorHlp> GetEnumerator() => _usersByName.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion
    }
}
