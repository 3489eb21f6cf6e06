/*
 * Keeps a project in a database through short-lived drivers; subclasses supply the driver, the
 * session, system property access and type id loading. Creating a project writes its system
 * properties and scheme versions. Opening a project converts the schema, then reads the root id,
 * config name and type ids in one transaction, loads the root item, and may update the project for
 * a newer config or program. After the project is attached, actions from the action manager become
 * TransactionEntry objects queued on a background store thread, and item requests go to the same
 * thread. Type ids are cached both ways under one lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using AlvaVio.Library.Extensions;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.ProjectDialog;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.VersionConverter;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionConverter;
using AlvaVio.Library;
using AlvaVio.Library.Gui;
using AlvaVio.Framework.DbStore.Properties;


namespace AlvaVio.Framework.DbStore.Services.Store.DbStore
{
    public abstract class DbStoreService : StoreService
    {
        protected const int CurrentSchemeVersion = 1;
        protected const int MinSchemeVersion = 1;

        /// <summary>
        /// Names of the system properties read and written through GetSysProp and SetSysProp;
        /// RootItemId is written on the Created and Load events and parsed back on open.
        /// </summary>
        public const string SysPropProjectType = "ProjectType";
        public const string SysPropRootItemId = "RootItemId";
        public const string SysPropConfigName = "ConfigName";
        public const string SysPropProjectId = "ProjectId";
        public const string SysPropLastTransId = "LastTransId";
        public const string SysPropLastTransCommitTime = "LastTransCommitTime";

        protected int _sessionId;
        /// <summary>
        /// Created and started on ProjectAttached, disposed and set to null on ProjectDetached;
        /// item requests, queued actions and removed-item marks all go through it, so they need an
        /// attached project.
        /// </summary>
        protected DbStoreThread _storeThread;

        /// <summary>
        /// When true, CheckState makes every item request and every action write throw;
        /// ProjectAttached resets it to false.
        /// </summary>
        public bool Corrupted;
        /// <summary>
        /// Cleared whenever a session is created on create or open, and set once an action has been
        /// queued on the store thread.
        /// </summary>
        protected bool _wasActionsInSession;

        /// <summary>
        /// The latest action that allows merging with the previous one, held back until the next
        /// action arrives or an Unload, BeforeSave or Unloaded event flushes it.
        /// </summary>
        private NotifyActionEventEventArgs _pendingAction;


        /// <summary>
        /// Called on each ProjectAttached, so each attach gets a fresh thread.
        /// </summary>
        protected abstract DbStoreThread CreateThread();


        public abstract string ConnectionString { get; }

        /// <summary>
        /// Every caller here disposes the driver with using, so a driver lives only for one
        /// operation.
        /// </summary>
        public abstract DbDriver GetDriver();

        protected abstract void CreateSession(DbDriver driver);

        internal protected abstract void EndSession(DbDriver driver);

        public abstract string GetSysProp(DbDriver driver, string name);

        protected abstract void LoadTypeIds(DbDriver driver);

        public abstract void SetSysProp(DbDriver driver, string name, string value);

        public event Action<TransactionEntry> TransactionCommited;

        /// <summary>
        /// The handler is copied to a local so that an unsubscribe between the null check and the
        /// call cannot make the call fail.
        /// </summary>
        public void InvokeTransactionCommited(TransactionEntry trans)
        {
            var handler = TransactionCommited;
            if (handler != null)
            {
                handler(trans);
            }
        }

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            // Item removals are forwarded to the store thread through this subscription.
            StoreInstance.ProjectChanged += StoreInstance_ProjectChanged;
        }

        private void StoreInstance_ProjectChanged(object sender, NotifyProjectChangeEventArgs e)
        {
            if (e.Action == NotifyProjectChangeAction.ItemRemoved)
            {
                // The cast holds only because ItemRemoved events carry item change args; the thread
                // must exist, so this relies on the project having been attached first.
                _storeThread.MarkRemovedItem(((NotifyProjectItemChangeEventArgs)e).Item.Id);
            }
        }

        #region Create

        protected override bool CreateProjectCore(ProjectType projectType, Hashtable hashtable)
        {
            // Refuses to create over a locked project. The exception text gives the project name
            // and location.
            if (IsProjectLocked)
                throw new InvalidOperationException(string.Format("Проект {0} уже существует ({1})", ProjectName, LocationBase));

            // The same new GUID string is stored as the ProjectId system property and set on the
            // project instance after base creation.
            var projectId = Guid.NewGuid().ToString();

            // One driver writes the project type, the current config name and the project id into
            // a freshly created session.
            using (var driver = GetDriver())
            {
                _wasActionsInSession = false;
                CreateSession(driver);

                SetSysProp(driver, SysPropProjectType, projectType.TypeName);
                SetSysProp(driver, SysPropConfigName, TypesManager.Instance.ConfigName);
                SetSysProp(driver, SysPropProjectId, projectId);

                // The converter service is optional; without it no scheme version properties are
                // written at creation.
                var converter = StoreInstance.GetService<DbStoreVersionConverterService>();
                if (converter != null)
                {
                    converter.SetProjectVersion(driver);
                }
            }

            base.CreateProjectCore(projectType, hashtable);

            // Set only after base.CreateProjectCore returns.
            ProjectInstance.ProjectId = projectId;
            return true;
        }

        #endregion Create

        #region Open

        protected override void OpenProjectCore(bool isNew, ProjectType newProjectType, Dictionary<string, object> parameters = null)
        {
            ILongOperation lOperation = SystemServices.Instance?.GetService<IUIService>()?.GetCurrentLongOperation();
            using (var loOpen = lOperation.StartNestedOrStub(2))
            {
                loOpen.Tick();
                // A read-only project is first saved into the program temp folder through
                // SaveProjectAs, and the store is then flagged as opened read-only.
                if (IsProjectReadOnly)
                {
                    var tempProjectPath = ApplicationHlp.ProgramTempFolder;
                    SaveProjectAs(tempProjectPath, ProjectName, null);

                    OpenedAsReadOnly = true;
                }

                if (!isNew && IsProjectLocked) //check блокировки после SaveAs, т.к. SaveAs в проекте атттаченном к ReadOnly файлу вызывает Lock в его папку
                    throw new InvalidOperationException(string.Format("Проект {0} уже открывается ({1})", ProjectName, LocationBase));

                long rootItemId;

                // Order inside the driver: schema conversion, optional override of the stored
                // project type, type lookup, instance creation, session, then a transaction for
                // the root id, config name and type ids.
                using (var driver = GetDriver())
                {
                    var converter = StoreInstance.GetService<DbStoreVersionConverterService>();
                    if (converter != null)
                    {
                        // Conversion runs before any project property is read from the database.
                        converter.Convert(driver);
                    }

                    // An explicit new project type replaces the stored one and is persisted, and
                    // later forces the config update.
                    if (newProjectType != null)
                    {
                        SetSysProp(driver, SysPropProjectType, newProjectType.TypeName);
                    }

                    var projectType = newProjectType ?? TypesManager.Instance.GetProjectType(GetSysProp(driver, SysPropProjectType));

                    // A project instance is created only when the store has none yet.
                    if (StoreInstance.ProjectInstance == null)
                    {
                        CreateProjectInstance(projectType);
                    }

                    ProjectInstance.ProjectId = GetSysProp(driver, SysPropProjectId);
                    ProjectInstance.Name = ProjectName;

                    _wasActionsInSession = false;
                    CreateSession(driver);

                    // Reading the root id, rewriting the config name and loading the type ids form
                    // one transaction; any exception rolls it back and is rethrown.
                    driver.CreateTransaction();

                    try
                    {
                        // This needs RootItemId to be set, which happens when the project is created or loaded; a
                        // missing or non-numeric value throws here and rolls back.
                        rootItemId = int.Parse(GetSysProp(driver, SysPropRootItemId));
                        var configName = GetSysProp(driver, SysPropConfigName);
                        
                        // A project saved under another config name is relabelled with the current
                        // config name.
                        if (configName != TypesManager.Instance.ConfigName)
                        {
                            SetSysProp(driver, SysPropConfigName, TypesManager.Instance.ConfigName);
                        }

                        LoadTypeIds(driver);
                        driver.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        driver.RollbackTransaction();
                        throw;
                    }
                }

                // The root item is requested with WaitRequest after the driver has been disposed.
                ProjectInstance.ItemById(rootItemId, RequestMode.WaitRequest);

                // Unlike the converter, the version control service is used without a null check,
                // so it must be registered.
                var trvc = StoreInstance.GetService<DbStoreVersionControlService>();
                trvc.ReadLastTransInfoOnOpen();
                OnProjectLoading();

                // The dialog flag is read from the optional parameters, with false as the
                // fallback.
                var showConvertationDialog = parameters.Get("ShowConvertationDialog", false);

                using (ILongOperation loUpdateConfig = loOpen.StartNestedOrStub(1, Resources.LongOperation_обновление_конфигурации))
                {
                    // Passing true when a new project type was given makes the update run even if
                    // versions match.
                    UpdateConfigInDb((newProjectType != null), showConvertationDialog, loUpdateConfig);
                }
            }
        }

        /// <summary>
        /// Decides whether the project must be brought up to the current config and program, asks
        /// the user when needed, and runs UpdateConfigInDbCore with one repair-and-retry on
        /// failure.
        /// </summary>
        private void UpdateConfigInDb(bool forceUpdate, bool showConvertationDialog, ILongOperation longOperation = null)
        {
            using (var loUpdate = longOperation.StartNestedOrStub(3))
            {
                if (ProjectVersionConverterService.SkipConvertation)
                {
                    return;
                }

                // The global ForceConvertation setting also forces the update.
                forceUpdate = forceUpdate || ProjectVersionConverterService.ForceConvertation;

                loUpdate.Tick();
                string projectVerStr = ProjectInstance.RootItem.GetPropertyValue<string>(CommonProperties.ConfigVersion);
                // Converted to local time to match the stored config timestamp, which is parsed
                // with the invariant culture below.
                DateTime configTimestamp = TypesManager.GetConfigTimestamp(TypesManager.Instance.ConfigPath).ToLocalTime();

                var projectVer = ProjectVersionConverterService.VersionFromString(ProjectInstance.RootItem.GetPropertyValue<string>(CommonProperties.ProgramVersion));

                if (projectVer.Major == 0) // для проектов, созданных ранее версии 1.1.11
                {
                    projectVer = new Version(1, 1, 11);
                }

                Version programVersion = ApplicationHlp.AssemblyCurrentVersion;
                bool hasNewVersion = projectVer.ToString(3) != programVersion.ToString(3);

                // Skips the update when it is not forced, the version is the same, and the stored
                // timestamp plus one second is at or after the config file time: a stored 10:00:00
                // against a file at 10:00:01 skips, while a file at 10:00:02 updates.
                if (!forceUpdate && !hasNewVersion && !string.IsNullOrEmpty(projectVerStr) &&
                    DateTime.Parse(projectVerStr, CultureInfo.InvariantCulture) + TimeSpan.FromSeconds(1) >= configTimestamp)
                {
                    return;
                }

                var projectDialogService = ProjectInstance.GetService<IProjectDialogService>();
                var convertationDialogResult = ConvertationDialogResult.CreateDefault();

                // The dialog is shown only for a changed version when the caller asked for it, a
                // dialog service exists and conversion is not forced; the first argument tells it
                // whether the project is older than the program.
                if (hasNewVersion && showConvertationDialog && projectDialogService != null && 
                    !ProjectVersionConverterService.ForceConvertation)
                {
                    convertationDialogResult = projectDialogService.ShowConvertationDialog(projectVer < programVersion,
                        projectVer.ToString(), programVersion.ToString(), ProjectName, IsProjectReadOnly,
                        ProjectInstance.ProjectType.DisplayName);
                }
                else if (ProjectVersionConverterService.ForceConvertation)
                {
                    convertationDialogResult = ConvertationDialogResult.CreateAutoconvert();
                }

                loUpdate.Tick();

                #region Обработка результата диалога конвертации

                // Cancel aborts the open with a UserActionException. DontConvert returns without
                // writing new versions, so the same check runs again on the next open.
                if(convertationDialogResult.ResultButton == ConvertationDialogOption.Cancel)
                    throw new UserActionException(@"Отказ открытия проекта");

                if (convertationDialogResult.ResultButton == ConvertationDialogOption.DontConvert)
                    return;

                // The backup is exported into LocationBase as
                // backup_<project>_<major_minor_build>; for project Plant and program 2.5.1 that
                // is backup_Plant_2_5_1.
                if (convertationDialogResult.IsMakeReserveCopyChecked)
                {
                    using (new CursorChanger(false))
                    {
                        ExportProject(LocationBase, ExportProjectFlags.Force,
                            "backup_" + ProjectName + "_" +  programVersion.ToString(3).Replace('.', '_'));
                    }
                }
                
                // Clearing history removes every transaction record (ids 0 through long.MaxValue),
                // resets sessions and compacts the project, but only if the version control
                // service is found.
                if (convertationDialogResult.IsClearHistoryChecked)
                {
                    using (new CursorChanger(false))
                    {
                        var service = StoreInstance.FindService<DbStoreVersionControlService>(true);
                        if (service != null)
                        {
                            service.ClearTransactionsInfo(0, long.MaxValue);
                            service.ResetSessions();
                            CompactProject();
                        }
                    }
                }

                #endregion Обработка результата диалога конвертации

                try
                {
                    loUpdate.Tick();
                    using (new CursorChanger(false))
                    {
                        UpdateConfigInDbCore(projectVerStr, configTimestamp, projectVer);
                    }
                }
                catch (Exception ex)
                {
                    // A user cancel, thrown directly or wrapped as the inner exception, is not
                    // treated as a failure to repair.
                    if (ex is UserActionException || ex.InnerException is UserActionException)
                    {
                        throw; // не даем обработать ошибку пользовательских действий (отмену)
                    }

                    TimedTrace.WriteException(ex, "Ошибка открытия проекта, запуск процедуры восстановления...");
                    // CheckProject(true) repairs the project and returns the fixed items, which
                    // are logged before one more attempt; a second failure propagates.
                    var reparedItems = ProjectInstance.ManagementService.CheckProject(true);
                    TimedTrace.WriteException(ex, "Исправленные ошибки : ", CollectionUtils.GetArrayString(reparedItems, 0, "\n"));

                    using (new CursorChanger(false))
                    {
                        UpdateConfigInDbCore(projectVerStr, configTimestamp, projectVer);
                    }
                }
            }
        }

        /// <summary>
        /// The third parameter receives the project's stored version from UpdateConfigInDb. Within
        /// one action-manager transaction it runs the project version converter, loads all items,
        /// replays OnLoaded(New) on each live item, then stamps the config timestamp and program
        /// version on the root.
        /// </summary>
        private void UpdateConfigInDbCore(string projectVerStr, DateTime sysver, Version programVersion)
        {
            var curConfVer = ApplicationHlp.AssemblyCurrentVersion;
            using (var transaction = ProjectInstance.ActionManager.CreateTransaction(
                                           string.Format("Обновление конфигурации с версии {0}({1}) на версию {2}({3})",
                                                         programVersion,
                                                         projectVerStr,
                                                         curConfVer,
                                                         sysver.ToString(CultureInfo.InvariantCulture)),
                                                         true))
            {


                var convertorVersionService = ProjectInstance.GetService<ProjectVersionConverterService>();
                if (convertorVersionService != null)
                {
                    convertorVersionService.DoUpdateIfNeed();
                }

                // All items are requested first, so the navigation below reaches the whole tree.
                ProjectInstance.RequestAllItems(true);
                ProjectInstance.RootItem.NavigateChilds(item =>
                    {
                        if (!item.Disposed)
                        {
                            item.OnLoaded(NotifyLoadItemReason.New);
                        }
                    }, false);


                // Written with the invariant culture so that DateTime.Parse with InvariantCulture
                // in UpdateConfigInDb can read it back; together with ProgramVersion this lets the
                // next open skip the update.
                ProjectInstance.RootItem.SetProperty(CommonProperties.ConfigVersion,
                                                      sysver.ToString(CultureInfo.InvariantCulture));
                ProjectInstance.RootItem.SetProperty(CommonProperties.ProgramVersion, curConfVer.ToString());
                transaction.Commit();
            }
        }

        protected override void OnProjectEvent(object sender, NotifyProjectEventEventArgs e)
        {
            base.OnProjectEvent(sender, e);

            // Persists the root item id, which OpenProjectCore later parses from RootItemId.
            if (e.Action == NotifyProjectAction.Created || e.Action == NotifyProjectAction.Load)
            {
                using (var driver = GetDriver())
                {
                    SetSysProp(driver, SysPropRootItemId, ProjectInstance.RootItem.Id.ToString());
                }
            }

            // Flushes a held mergeable action before the project unloads or saves, so it reaches
            // the store thread.
            if (e.Action == NotifyProjectAction.Unload ||
                e.Action == NotifyProjectAction.BeforeSave ||
                e.Action == NotifyProjectAction.Unloaded)
            {
                WritePendingAction();
            }
        }

        #endregion Open

        #region Project info

        /// <summary>
        /// Type and last change of a stored project, read from its system properties without
        /// opening it.
        /// </summary>
        protected override void CreateProjectInfoCore(PersistProjectInfo info)
        {
            // For a project that does not exist, info is left unchanged.
            if (!IsProjectExists)
                return;
            using (var driver = GetDriver())
            {
                info.TypeName = GetSysProp(driver, SysPropProjectType);
                info.ProjectConfiguration = GetSysProp(driver, SysPropConfigName);
                // A missing or unparsable commit time becomes DateTime.MinValue.
                info.ProjectChange = ReadLastModifyTime(driver) ?? DateTime.MinValue;
            }
        }

        /// <summary>
        /// The commit time of the project's last transaction, read the way the version history
        /// reads it; null when the project or the time is missing.
        /// </summary>
        public override DateTime? GetLastModifyTime()
        {
            if (!IsProjectExists)
                return null;
            using (var driver = GetDriver())
                return ReadLastModifyTime(driver);
        }

        /// <summary>
        /// Parses the round-trip "o" format. A null or malformed value makes TryParseExact fail and
        /// gives null. AssumeUniversal treats a value with no offset as UTC, and the result is
        /// returned in local time.
        /// </summary>
        private DateTime? ReadLastModifyTime(DbDriver driver)
        {
            DateTime commitTime;
            return DateTime.TryParseExact(GetSysProp(driver, SysPropLastTransCommitTime), "o", null, DateTimeStyles.AssumeUniversal, out commitTime)
                ? commitTime
                : (DateTime?)null;
        }

        #endregion Project info


        #region Close & Rename & Delete

        /// <summary>
        /// Empties both type caches, so ids loaded for this project are not reused.
        /// </summary>
        public override void ProjectDisposed()
        {
            LoggingService.Log("ProjectDisposed {0} (Path-'{1}')", ProjectName, Location);
            _typesById.Clear();
            _typesIdByType.Clear();
        }

        protected override void StoreInstance_StoreEvent(object sender, NotifyStoreEventEventArgs e)
        {
            base.StoreInstance_StoreEvent(sender, e);
            if (e.Action == NotifyStoreAction.ProjectAttached)
            {
                LoggingService.Log("DbStoreInstance.ProjectAttached {0} (Path-'{1}')", ProjectName, Location);
                // Resets id generation with SetNextId(0, 0L) before the store starts working for
                // the attached project.
                ProjectInstance.ManagementService.SetNextId(0, 0L);

                ProjectInstance.ActionManager.NotifyActionEvent += ActionManager_NotifyActionEvent;

                Corrupted = false;

                // The thread is created only after Corrupted is cleared and the action
                // subscription is in place.
                _storeThread = CreateThread();
                _storeThread.Start();
            }
            else if (e.Action == NotifyStoreAction.ProjectDetached)
            {
                // The unsubscribe mirrors the one made on attach, so a detached project no longer
                // queues actions here.
                ProjectInstance.ActionManager.NotifyActionEvent -= ActionManager_NotifyActionEvent;
                LoggingService.Log("DbStoreInstance.ProjectDetached {0} (Path-'{1}')", ProjectName, Location);

                if (_storeThread != null)
                {
                    _storeThread.Dispose();
                    _storeThread = null;
                }
            }
        }

        #endregion Close & Rename & Delete


        #region ActionsStore
        /// <summary>
        /// Queues the held action, if any, and clears it so it is written only once.
        /// </summary>
        private void WritePendingAction()
        {
            if (_pendingAction != null)
            {
                NotifyActionEvent(_pendingAction);
                _pendingAction = null;
            }
        }

        /// <summary>
        /// Every incoming action first flushes the held one. With A and B mergeable and C not: A is
        /// held, B queues A and is held, C queues B and then itself.
        /// </summary>
        private void ActionManager_NotifyActionEvent(object sender, NotifyActionEventEventArgs e)
        {
            WritePendingAction();

            if (e.Action.AllowToMergeWithPrevious)
            {
                _pendingAction = e;
            }
            else
            {
                NotifyActionEvent(e);
            }
        }

        /// <summary>
        /// Wraps the action with this store and the event type into a TransactionEntry and queues
        /// it; when Corrupted is set, CheckState throws before anything is queued.
        /// </summary>
        private void NotifyActionEvent(NotifyActionEventEventArgs e)
        {
            CheckState();
            var trans = new TransactionEntry(e.Action, this, e.EventType);
            _storeThread.AddTransaction(trans);
            _wasActionsInSession = true;
        }


        #endregion ActionsStore


        #region TypesStore

        public int SessionId { get { return _sessionId; } }

        /// <summary>
        /// Two-way cache of database type ids. Both maps are guarded by locking _typesIdByType.
        /// </summary>
        private readonly Dictionary<TypeBase, int> _typesIdByType = new Dictionary<TypeBase, int>();
        protected readonly Dictionary<int, TypeBase> _typesById = new Dictionary<int, TypeBase>();

        /// <summary>
        /// A null type maps to 0, the id FindTypeById treats as no type. On a cache miss the id
        /// comes from LoadTypeId and is stored both ways.
        /// </summary>
        public int GetTypeId(TypeBase typeBase, DbDriver driver)
        {
            if (typeBase == null) 
                return 0;

            int typeId;
            lock (_typesIdByType)
            {
                if (!_typesIdByType.TryGetValue(typeBase, out typeId))
                {
                    typeId = LoadTypeId(driver, typeBase);
                    _typesIdByType.Add(typeBase, typeId);

                    // If another type already holds this id, a trace is shown and the reverse
                    // entry is overwritten with the new type, while the old type keeps its forward
                    // entry.
                    if (_typesById.ContainsKey(typeId))
                    {
                        TimedTrace.WriteTimedAndShow("!!!Дубликат типа для Id={0} old = {1} new = {2}",
                                                 typeId, _typesById[typeId].TypeName, typeBase.TypeName);
                    }

                    _typesById[typeId] = typeBase;
                }
            }

            return typeId;
        }

        /// <summary>
        /// Looks only in the cache and never calls LoadTypeById; an id not yet cached gives null.
        /// </summary>
        public TypeBase FindTypeById(int id)
        {
            if (id == 0)
                return null;

            lock (_typesIdByType)
            {
                TypeBase typeBase;
                return !_typesById.TryGetValue(id, out typeBase) ? null : typeBase;
            }
        }

        /// <summary>
        /// Registers a known pair in both maps, overwriting any earlier entry for either key.
        /// </summary>
        protected void AddTypeId(int typeId, TypeBase type)
        {
            lock (_typesIdByType)
            {
                _typesById[typeId] = type;
                _typesIdByType[type] = typeId;
            }
        }

        /// <summary>
        /// Subclasses must override this for GetTypeId to resolve types not yet cached.
        /// </summary>
        protected virtual int LoadTypeId(DbDriver driver, TypeBase typeBase)
        {
            throw new NotImplementedException();
        }

        protected virtual TypeBase LoadTypeById(DbDriver driver, int id)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// The version converter calls this for each type rename in an update.
        /// </summary>
        public virtual void ChangeTypeInDb(DbDriver driver, TypeKind kind, string oldName, string newName)
        {
            throw new NotImplementedException();
        }

        #endregion TypesStore


        #region ItemStore

        public override ItemReaderRequest RequestItems(ItemInstance[] items, ItemReaderRequestFollowLinks[] followLinks,
           bool waitComplete, Action<ItemReaderRequest> action)
        {
            // A corrupted store refuses requests before anything reaches the store thread.
            CheckState();
            return _storeThread.RequestItems(items, followLinks, waitComplete, action);
        }

        #endregion ItemStore


        private void CheckState()
        {
            if (Corrupted)
            {
                throw new InvalidOperationException("Дальнейшая работа невозможна. Необходимо переоткрыть проект.");
            }
        }

        public override bool SupportAsyncItemLoad
        {
            get { return true; }
        }

        public override bool SupportClipboardService
        {
            get { return false; }
        }

        public readonly  int    StrPropertyValueLen = 2000;  // размер поля таблицы item_strval
        public readonly  long   NumPropertyMaxValue = 1000000000; // размер поля таблицы item_numval


        public virtual bool IsArchiveProject { get { return false;}}

        /// <summary>
        /// Removes the reverse entry and every forward entry that points to the id; there can be
        /// more than one after a duplicate. The matches are copied with ToArray first because
        /// removing while enumerating the dictionary would throw.
        /// </summary>
        public void RemoveTypeId(int typeId)
        {
            _typesById.Remove(typeId);
            
            var removedTypes = _typesIdByType.Where(pair => pair.Value == typeId).ToArray();
            foreach (var pair in removedTypes)
            {
                _typesIdByType.Remove(pair.Key);
            }
        }
    }
}
