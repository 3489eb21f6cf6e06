/*
 * Wraps a project COM object for managed code. It exposes the project's trees, documents,
 * computers, services, and save and undo calls, caches the helpers it builds from them, and raises
 * project lifecycle events. An instance is either attached, meaning the host creates it and binds
 * it through IServicesHolder.InitServicesHolder, or standalone, meaning FromIProject builds it
 * when no SelbeLiaHlp instance exists. InitRuntime and DoneRuntime bracket a runtime session: they
 * flip _inRuntime, which changes RTSystemHost, DesignMode, service lookup and content-info
 * caching, and they set and then restore the thread UI culture. Project content info and its
 * hashes are cached behind _contentInfoLock and dropped by RefreshProjectContentInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Media.Imaging;
using AlvaVio.Library;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Network;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp.Documents;
using SelbeLia.Hlp.Events;
using SelbeLia.Hlp.ProjectContent;
using SelbeLia.Hlp.Rights;
using SelbeLia.Hlp.Settings;
using SelbeLia.Interfaces;
using SelbeLia.RT;
using SelbeLia.Services;
using SelbeLia.Services.ObjectFactory;
using SelbeLiaLib;
using SelbeLia.Config;
using System.Threading;
using System.Globalization;


namespace SelbeLia.Hlp {


    /// <summary>
    /// Project helper exposed to COM under a fixed GUID; it also acts as the project's
    /// IServicesHolder, so the host can bind a project to it and route service requests to it.
    /// </summary>
    [Guid("10270F3A-D816-4Ed4-A223-FCC98DED8869")]
    [ComVisible(true)]
    public class IProjectHlp : IServicesHolder, IDisposable {

        /// <summary>
        /// Загружаемые в систему изображения
        /// </summary>
        public Dictionary<Guid, BitmapSource> Images = new Dictionary<Guid, BitmapSource>();
        /// <summary>
        /// Set only through the Project setter, so that _projectInt always refers to the same
        /// object as an IProjectInternal.
        /// </summary>
        private IProject _project;
        /// <summary>
        /// Built on the first GetHlpByExternalID call and never rebuilt afterwards; items added to
        /// the tree later are not in it.
        /// </summary>
        private Hashtable _hlpBySpheraId;
        public IServiceContainer Services { get; set; }
        private AlarmManagerHlp _alarmManager;
        private ErrorTracerHlp _errorTracer;
        /// <summary>
        /// True only after InitServicesHolder has run; DesignMode uses it to choose between the
        /// runtime flag and the project's own DesignMode value.
        /// </summary>
        private bool _attachedProject;
        private SystemRootHlp _systemRoot;
        private ITreeItemHlp _objectRoot;
        private ScaleHlp _scaleCache;
        /// <summary>
        /// Set by InitRuntime and cleared by DoneRuntime; RTSystemHost, DesignMode, InRuntime,
        /// GetService and GetNewContentInfo all read it.
        /// </summary>
        private bool _inRuntime;
        private RightListHlp _rightsList;
        private DocumentTypesHlp _documentTypes;
        /// <summary>
        /// Shared standalone helper reused across FromIProject calls while the project's
        /// ScanManager stays the same; both fields change only under StandaloneProjectLock.
        /// </summary>
        private static IProjectHlp StandaloneProject;
        private static object StandaloneScanManager;
        /// <summary>
        /// UI culture saved by InitRuntime so that DoneRuntime can restore it.
        /// </summary>
        private CultureInfo _prevCulture;
        private IProjectInternal _projectInt;
        private ITreeItemHlp _rtSystemHost;
        /// <summary>
        /// Cached content info, held only during runtime; the two hash strings below are volatile
        /// because GetHashProjectContentInfo reads them without taking the lock.
        /// </summary>
        private ProjectContentInfo _projectContentInfo;
        private volatile string _projectContentInfoHash;
        private volatile string _projectContentRTInfoHash;
        private string _runtimeGuid = System.Guid.NewGuid().ToString();
        /// <summary>
        /// Time of the last hash computation, shared by the runtime-files path and the user-folders
        /// path. A recompute on either path therefore delays the other: if the runtime hash is
        /// computed at t=0, a user-folders request at t=10 s reuses the old hash.
        /// </summary>
        private DateTime _lastUpdateInfoTime = DateTime.MinValue;
        private readonly TimeSpan _minUpdateInfoInterval = TimeSpan.FromSeconds(30);
        private readonly object _contentInfoLock = new object();
        private static readonly object StandaloneProjectLock = new object();

        /// <summary>
        /// Constructor for attached instances; when a SelbeLiaHlp instance exists, this container
        /// falls back to the application-wide service container.
        /// </summary>
        public IProjectHlp() {
            Services = SelbeLiaHlp.Instance != null ? new DefaultServiceContainer(SelbeLiaHlp.Instance.Services) : new DefaultServiceContainer();
        }

        /// <summary>
        /// Standalone constructor: it gets its own container with no parent and stays unattached.
        /// </summary>
        private IProjectHlp(IProject project) {
            Services = new DefaultServiceContainer();
            Project = project;
            _attachedProject = false;
        }

        /// <summary>
        /// Picks the helper for a project. With a SelbeLiaHlp instance present, it returns the
        /// helper the project already carries. Without one, it works standalone: design-mode
        /// projects get a new helper on every call, and runtime projects share a single cached
        /// helper per ScanManager.
        /// </summary>
        public static IProjectHlp FromIProject(IProject project) {

            if (SelbeLiaHlp.Instance != null) {
                return (IProjectHlp)project.ProjectHlp;
            }

            // Any non-zero DesignMode counts as design mode. A cached runtime standalone is
            // discarded and all item wrappers are reset before a fresh helper is returned, and the
            // fresh one is not cached.
            if (project.DesignMode != 0) {
                lock (StandaloneProjectLock) {
                    if (StandaloneProject != null) {
                        StandaloneScanManager = null;
                        StandaloneProject = null;
                        ItemWrapperManager.Instance.ResetAll();
                    }
                }
                return new IProjectHlp(project);
            }

            lock (StandaloneProjectLock) {
                // A different ScanManager means a different runtime session, so the old standalone
                // helper and its wrappers are dropped before a new one is built.
                if (StandaloneProject != null && StandaloneScanManager != project.ScanManager) {
                    StandaloneScanManager = null;
                    StandaloneProject = null;
                    ItemWrapperManager.Instance.ResetAll();
                }
                if (StandaloneProject == null) {
                    StandaloneProject = new IProjectHlp(project);
                    StandaloneScanManager = project.ScanManager;
                }
                return StandaloneProject;
            }
        }

        public IProject Project {
            get { return _project; }
            private set {
                _project = value;
                _projectInt = (IProjectInternal)value;
            }
        }

        public ITreeItemHlp ObjectTreeRootItem {
            get {
                // Created once from the object tree root and reused after that; Dispose clears it.
                if (_objectRoot != null) return _objectRoot;
                var tree = (ITree)Project.ObjTree;
                return _objectRoot = (ITreeItemHlp)ITreeObjectHlp.CreateHlp(tree.Root);
            }
        }

        public SystemRootHlp SystemTreeRootItem {
            get {
                // Lazily created from the system tree root. RTSystemHost returns it outside
                // runtime, but only after something has created it here.
                if (_systemRoot != null) return _systemRoot;
                var tree = (ITree)Project.SysTree;
                return _systemRoot = (SystemRootHlp)ITreeObjectHlp.CreateHlp(tree.Root);
            }
        }

        //полное имя файла проекта
        public string Name => _project.Name;

        //имя файла проета без расширения
        public string DisplayName => System.IO.Path.GetFileNameWithoutExtension(Name);

        //папка, в которой хранится файл проекта
        public string Path => _project.Path;

        //полный путь к файлу проекта (включая название папки и его расширение)
        public string FullPath => System.IO.Path.Combine(Path, Name);

        /// <summary>
        /// Read from the project on each access.
        /// </summary>
        public bool IsModified => _project.IsModified;

        /// <summary>
        /// Builds a new list with new document wrappers on every access, by enumerating the COM
        /// documents collection.
        /// </summary>
        public List<IDocumentHlp> Documents {
            get {
                var arr = new List<IDocumentHlp>();
                foreach (IMSDocument doc in COM.EnumVar2Array(((IDocuments)_project.Documents)._NewEnum)) {
                    arr.Add(new IDocumentHlp(doc));
                }
                return arr;
            }
        }

        /// <summary>
        /// Loads settings from the system tree root on every access, so IsSpheraProject loads them
        /// again each time it is read.
        /// </summary>
        public ProjectSettings Settings => ProjectSettings.Load(SystemTreeRootItem);

        public bool IsSpheraProject => Settings.SpheraProjectSettings != null;

        public ScanManagerHlp ScanManager {
            get {
                // Returns null when no RTManager instance exists.
                if (!RTManager.HasInstance) return null;
                return RTManager.Instance.ScanManager;
            }
        }

        /// <summary>
        /// Null whenever RTSystemHost is not a ComputerHlp.
        /// </summary>
        public virtual ComputerHlp CurrentComputer => RTSystemHost as ComputerHlp;

        /// <summary>
        /// Outside runtime, this returns the system tree root, but only if that root has already
        /// been created. Otherwise it lazily wraps the project's current computer and caches that
        /// wrapper until InitRuntime, DoneRuntime or ResetRTSystemHost clears it.
        /// </summary>
        public ITreeItemHlp RTSystemHost {
            get {
                if (!_inRuntime && _systemRoot != null) {
                    return _systemRoot;
                }
                return _rtSystemHost ?? (_rtSystemHost = (ITreeItemHlp)ITreeObjectHlp.CreateHlp(_project.CurrentComputer));
            }
        }

        /// <summary>
        /// Casts every object child of the system tree root to ComputerHlp, so a child of another
        /// type raises an InvalidCastException.
        /// </summary>
        public List<ComputerHlp> Computers => SystemTreeRootItem
            .EnumHlpChilds(TreeItemMask.Object).ConvertAll(item => (ComputerHlp)item);

        /// <summary>
        /// Returns the first computer whose settings mark it as project server, or null if there is
        /// none.
        /// </summary>
        public ComputerHlp ProjectServer => Computers.FirstOrDefault(comp=>comp.ProjectSettings.IsProjectServer);

        public AlarmManagerHlp AlarmManager => _alarmManager;

        public IActionLog ActionLog => (IActionLog)Project.ActionLog;

        public IActionsManager ActionsManager => (IActionsManager)Project.ActionLog;

        public string Guid => _project.ProjectGUID;

        /// <summary>
        /// Outside runtime, _errorTracer is null, so each access builds a new wrapper.
        /// </summary>
        public ErrorTracerHlp ErrorTracer => _errorTracer ?? new ErrorTracerHlp(_project.ErrorTracer);

        /// <summary>
        /// Attached helpers take their mode from the runtime flag; standalone helpers ask the
        /// project.
        /// </summary>
        public bool DesignMode => _attachedProject ? !_inRuntime : _project.DesignMode != 0;

        /// <summary>
        /// Sums the ASCII bytes of the project GUID string, each weighted by a doubling factor. For
        /// example, the string "AB" gives 65*1 + 66*2 = 197. The factor is an int, so under default
        /// unchecked arithmetic it becomes 0 after 32 doublings, and only the first 32 bytes affect
        /// the result.
        /// </summary>
        public uint ProjectID {
            get {
                uint projectId = 0;
                var multiplier = 1;
                foreach (var b in Encoding.ASCII.GetBytes(_project.ProjectGUID)) {
                    projectId += b * (uint)multiplier;
                    multiplier *= 2;
                }

                return projectId;
            }
        }

        /// <summary>
        /// Папка с конфигурационными файлами.
        /// </summary>
        /// <value>Папка в папке проекта с названием Config.</value>
        public string ConfigLocation => PathUtils.CreateDirectory(System.IO.Path.Combine(Path, "Config"));

        /// <summary>
        /// Устарело. не использовать
        /// </summary>
        public string RTProjectConfigLocation => PathUtils.CreateDirectory(System.IO.Path.Combine(ConfigLocation, "Project"));


        /// <summary>
        /// Wraps the project's last opened document as an attribute helper.
        /// </summary>
        public IAttributeHlp LastOpenedDocument => IAttributeHlp.New((IAttribute)_project.LastOpenedDocument);

        public IScale ScaleObject => (IScale)_project.SysObject;

        /// <summary>
        /// During runtime, this returns the scale cached by InitRuntime; otherwise it builds a new
        /// wrapper on each access.
        /// </summary>
        public ScaleHlp Scale => _scaleCache ?? new ScaleHlp((IScale)_project.SysObject);

        /// <summary>
        /// Null when the project's resource manager does not implement IResourceManager.
        /// </summary>
        public ResourceManagerHlp ResourceManager
            => _project.ResourceManager is IResourceManager manager ? new ResourceManagerHlp(manager) : null;

        /// <summary>
        /// Assigned only in InitServicesHolder, under the project's Config folder.
        /// </summary>
        public RootStorageContainer RootStorage { get; private set; }

        /// <summary>
        /// Rebuilt lazily after ResetRightsList or OnSysTreeItemChanged clears it.
        /// </summary>
        public RightListHlp RightsList => _rightsList ?? (_rightsList = new RightListHlp(this));

        public RTManager RTManager => (RTManager)_project.RTManager;

        public bool InLogin { get; set; }

        public bool InRuntime => _inRuntime;

        /// <summary>
        /// True during runtime when the host item is not a computer.
        /// </summary>
        public bool InDebug => InRuntime && CurrentComputer == null;

        /// <summary>
        /// Empty when no save info has been stored; otherwise it is the readable time of the last
        /// save.
        /// </summary>
        public string Version {
            get {
                ProjectSaveInfo saveInfo = LastSaveInfo;
                return saveInfo == null ? string.Empty : TimeHlp.GetReadableDateTime(saveInfo.TimeSaved);
            }
        }

        /// <summary>
        /// Cached until OnSysTreeItemChanged clears it.
        /// </summary>
        public DocumentTypesHlp DocumentTypes =>
            _documentTypes ?? (_documentTypes = new DocumentTypesHlp(Project.DocTypes));

        public RTPermissionsHlp RTPermissions => new RTPermissionsHlp(_project.RTPermissions);

        /// <summary>
        /// Уникальный идентификатор одного запуска проекта. Будет изменяться при каждом продолжении проекта.
        /// </summary>
        public string RuntimeGuid => _runtimeGuid;

        /// <summary>
        /// Reads the save info that OnBeforeSaveProject stores on the system tree root.
        /// </summary>
        public ProjectSaveInfo LastSaveInfo {
            get {
                return SystemTreeRootItem.Properties.GetObjectProperty<ProjectSaveInfo>(CatID.Objects, (int)PropID.Objects.ProjectSaveInfo);
            }
        }

        /// <summary>
        /// Текущий объект дерева.
        /// </summary>
        public ITreeObjectHlp CurrentItem {
            // Wraps the project's current tree item each time it is read.
            get {
                return ITreeObjectHlp.CreateHlp(_project.CurrentItem);
            }
            // Sets the current item on the tree that hosts the given object, so both trees are
            // supported.
            set {
                ITree tree = (ITree)value.HostTreeItem.TreeItem.Tree;
                tree.CurrentItem = value.TreeObject;
            }
        }

        public EProjectOptions ProjectOptions {
            get => (EProjectOptions)_project.ProjectOptions;
            set => _project.ProjectOptions = (uint)value;
        }

        /// <summary>
        /// Drops the cached content info under the lock; the hashes are volatile and are cleared
        /// without it, so the next hash request recomputes them.
        /// </summary>
        public void RefreshProjectContentInfo() {
            lock (_contentInfoLock) {
                _projectContentInfo = null;
            }
            _projectContentInfoHash = null;
            _projectContentRTInfoHash = null;
        }

        /// <summary>
        /// Always builds a fresh content info. The copy is cloned under the lock so callers never
        /// share the cached instance.
        /// </summary>
        public ProjectContentInfo GetNewProjectContentInfo(string[] userFolders) {
            lock (_contentInfoLock) {
                return GetNewContentInfo(userFolders).Clone();
            }
        }

        /// <summary>
        /// Returns a clone of the cached or new content info, refreshed for runtime files or user
        /// folders.
        /// </summary>
        public ProjectContentInfo GetProjectContentInfo(bool isUpdateRtFiles, string[] userFolders) {
            lock (_contentInfoLock) {
                return GetContentInfo(isUpdateRtFiles, userFolders).Clone();
            }
        }

        /// <summary>
        /// Returns a cached hash of the project content and recomputes it at most once every 30
        /// seconds. On the first call, _lastUpdateInfoTime is DateTime.MinValue, so the hash is
        /// computed.
        /// </summary>
        public string GetHashProjectContentInfo(bool isIncludeRtFiles, string[] userFolders) {
            // The runtime-files hash is recomputed only when the interval has passed, whether or
            // not user folders are given.
            if (isIncludeRtFiles) {
                lock (_contentInfoLock) {
                    if (DateTime.UtcNow - _lastUpdateInfoTime > _minUpdateInfoInterval) {
                        _projectContentRTInfoHash = GetContentInfo(isIncludeRtFiles, userFolders).GetContentHashCode(isIncludeRtFiles, userFolders != null);
                        _lastUpdateInfoTime = DateTime.UtcNow;
                    }
                }

                return _projectContentRTInfoHash;
            }

            // Without user folders, the hash is computed once and kept until
            // RefreshProjectContentInfo. With user folders, it is recomputed when the interval has
            // passed. The condition is checked again inside the lock so that concurrent callers
            // compute it only once.
            if (_projectContentInfoHash == null || userFolders != null) {
                lock (_contentInfoLock) {
                    if (_projectContentInfoHash == null || (userFolders != null && DateTime.UtcNow - _lastUpdateInfoTime > _minUpdateInfoInterval)) {
                        _projectContentInfoHash = GetContentInfo(isIncludeRtFiles, userFolders).GetContentHashCode(isIncludeRtFiles, userFolders != null);
                        _lastUpdateInfoTime = DateTime.UtcNow;
                    }
                }
            }

            return _projectContentInfoHash;
        }

        /// <summary>
        /// Callers hold _contentInfoLock. The cached info exists only during runtime, and it is
        /// refreshed for runtime files first, or for user folders when they are given, before it is
        /// returned.
        /// </summary>
        private ProjectContentInfo GetContentInfo(bool isUpdateRtFiles, string[] userFolders) {
            var contentInfo = _projectContentInfo;
            if (contentInfo != null) {
                if (isUpdateRtFiles)

                    contentInfo.UpdateRtProjectFiles(userFolders);

                else if (userFolders != null)

                    contentInfo.UpdateUserProjectFiles(userFolders);

                return contentInfo;
            }
            return GetNewContentInfo(userFolders);
        }

        /// <summary>
        /// Builds content info and saves its cache each time, but keeps it only in runtime; in
        /// design mode every request builds it anew.
        /// </summary>
        private ProjectContentInfo GetNewContentInfo(string[] userFolders) {
            var contentInfo = new ProjectContentInfo(this, userFolders);
            if (InRuntime)
                _projectContentInfo = contentInfo;

            contentInfo.SaveProjectCache();
            return contentInfo;
        }

        /// <summary>
        /// An ID not found in the map gives null, because the Hashtable indexer returns null for a
        /// missing key.
        /// </summary>
        public ITreeItemHlp GetHlpByExternalID(int spheraObjectId) {
            if (_hlpBySpheraId == null) {
                _hlpBySpheraId = CreateHlpByExternalID();
            }
            return (ITreeItemHlp)_hlpBySpheraId[spheraObjectId];
        }

        private Hashtable CreateHlpByExternalID() {
            Hashtable hlpBySpheraId = new Hashtable();
            FormHlpByExternalD(hlpBySpheraId, ObjectTreeRootItem);
            return hlpBySpheraId;
        }

        /// <summary>
        /// Walks the object tree depth-first and skips items whose ExternalID is 0. A later item
        /// with the same ID overwrites an earlier one, and recursion follows only children returned
        /// for TreeItemMask.Object.
        /// </summary>
        private static void FormHlpByExternalD(Hashtable hlpBySpheraId, ITreeItemHlp item) {
            if (item.ExternalID != 0) {
                hlpBySpheraId[item.ExternalID] = item;
            }

            foreach (ITreeItemHlp child in item.EnumHlpChilds(TreeItemMask.Object)) {
                FormHlpByExternalD(hlpBySpheraId, child);
            }
        }

        /// <summary>
        /// Any failure in the project lookup is rethrown as an ArgumentException that names the id
        /// and the project, with the original as inner exception.
        /// </summary>
        public ITreeObjectHlp ItemByID(int id) {
            try {
                return ITreeObjectHlp.CreateHlp(_project.ItemByID(id));
            } catch (Exception e) {
                throw new ArgumentException("Элемент с id=" + id + " не найден в проекте " + Name, e);
            }
        }

        /// <summary>
        /// Безопасный поиск по ID (вариант функции без исключений)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ITreeObjectHlp SafeItemByID(int id) {
            // Non-positive ids return null without asking the project.
            if (id <= 0)
                return null;

            return ITreeObjectHlp.CreateHlp(_project.SafeItemByID(id));
        }

        /// <summary>
        /// Unlike SafeItem, this lets the project's exception propagate.
        /// </summary>
        public ITreeObjectHlp Item(string name) {
            return ITreeObjectHlp.CreateHlp(_project.Item(name));
        }

        /// <summary>
        /// Безопасный поиск по полному непосредственно имени (вариант функции без исключений)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ITreeObjectHlp SafeItem(string name) {
            // Every exception from the lookup or the wrapping yields null.
            try {
                return ITreeObjectHlp.CreateHlp(_project.Item(name));
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Also returns null when the found item is not of type T.
        /// </summary>
        public T SafeItem<T>(string name) where T : ITreeObjectHlp => SafeItem(name) as T;

        /// <summary>
        /// Навигация по дереву всего проекта
        /// </summary>
        /// <param name="d"></param>
        /// <param name="mask">Маска (ObjectTreeNavMask.tnfObject или ObjectTreeNavMask.tnfFolder)</param>
        /// <param name="onlyCurrentComputer">True - навигация только по объектам текущего компьютера; False - по объектам всей системы</param>
        /// <returns></returns>
        public bool NavigateChilds(ITreeObjectHlp.TreeObjectDelegate d, TreeItemMask mask, bool onlyCurrentComputer) {
            // Maps the boolean onto NavigateItemsFlags.CurrentComputer.
            return NavigateChilds(d, mask, onlyCurrentComputer ? NavigateItemsFlags.CurrentComputer : NavigateItemsFlags.None);
        }

        /// <summary>
        /// Навигация по дереву всего проекта
        /// </summary>
        /// <param name="d"></param>
        /// <param name="mask">Маска (ObjectTreeNavMask.tnfObject или ObjectTreeNavMask.tnfFolder)</param>
        /// <param name="flags">Флаги, регулирующие навигацию</param>
        /// <returns></returns>
        public bool NavigateChilds(ITreeObjectHlp.TreeObjectDelegate d, TreeItemMask mask, NavigateItemsFlags flags) {
            // The system tree is walked first. Because of the short-circuit &&, the object tree is
            // skipped when the system-tree walk returns false. IncludeCurrentItem makes each root
            // itself visited.
            return SystemTreeRootItem.NavigateChilds(d, mask, flags | NavigateItemsFlags.IncludeCurrentItem)
                    && ObjectTreeRootItem.NavigateChilds(d, mask, flags | NavigateItemsFlags.IncludeCurrentItem);
        }

        public IMnemoInfo GetDocumentInfo(ITreeItemHlp item, string docKey) {
            // Passes 0 as the third argument, and the result is cast to IMnemoInfo.
            _projectInt.GetDocumentInfo(item.TreeItem, docKey, 0, out var info);
            return (IMnemoInfo)info;
        }

        /// <summary>
        /// Any failure, including a result that is not a pin, yields null.
        /// </summary>
        public static ITreePin GetPinByFullName(ITreeObject treeObject, string fullName) {
            ITreePin pin = null;
            try {
                IProject project = (IProject)treeObject.Project;
                pin = (ITreePin)project.Item(fullName);
            } catch {
            }
            return pin;
        }

        public CustomDataArchive CreateSysArchiveManager() {
            // The archive lives in the _System subfolder of the project folder, and its size and
            // retention in days come from the system root.
            string path = System.IO.Path.Combine(this.Path, "_System\\");
            SystemRootHlp systemRoot = SystemTreeRootItem;
            return new CustomDataArchive("Системный архив", path, systemRoot.SysDataSize, TimeSpan.FromDays(systemRoot.SysDataTime));
        }

        public DataArchiveHlp GetSysDataArchive() {
            throw new InvalidOperationException("Доступ к SysArchiveManager не возможен при работе в архивным сервером");
        }

        /// <summary>
        /// Builds a reference from source to destination, prefixed with "&amp;" when named or "$"
        /// when built from RIDs. It climbs from both ends until they meet. Each step up from the
        /// source adds '.', and each step up from the destination prepends that item's name or RID.
        /// With full names A.B.C for the source and A.D for the destination, named, the result is
        /// "&amp;..D". It returns "" if either side runs past the root.
        /// </summary>
        public string GetRelativeName(ITreeObjectHlp source, ITreeObjectHlp destination, bool named) {
            ITreeItemHlp sourceItem = source.HostTreeItem;
            ITreeItemHlp destinationItem = destination.HostTreeItem;
            StringBuilder name = new StringBuilder();
            StringBuilder result = new StringBuilder();
            // For a pin, the path starts with the pin itself; a non-inner pin hosted on an
            // attribute is written as attribute.pin.
            if (!(destination is ITreeItemHlp)) {
                ITreePinHlp pin = (ITreePinHlp)destination;
                //если pin->attribute, нужно указывать "имя атрибута" . 
                name.Append(!named ? destination.RID.ToString() : destination.Name);
                if (!(pin is InnerPinHlp) && pin.HostType == HostItemType.hitAttribute) {
                    name.Insert(0, '.');
                    name.Insert(0, !named ? pin.HostAttribute.RID.ToString() : pin.HostAttribute.Name);
                }
            }
            result.Append(named ? "&" : "$");
            // When the two items lie in different trees, a root marker is written and the walk
            // continues from that tree's root instead of from the source.
            if (sourceItem.InSystemTree != destinationItem.InSystemTree) {
                if (destinationItem.InSystemTree) {
                    result.Append(named ? "/Система." : "/S");
                    sourceItem = SystemTreeRootItem;
                } else {
                    result.Append(named ? "/" + ObjectTreeRootItem.Name + "." : "/O");
                    sourceItem = ObjectTreeRootItem;
                }
            }
            while (sourceItem != destinationItem && sourceItem != null && destinationItem != null) {
                // Full-name length decides which side is deeper, so the longer side climbs first
                // until both reach the common ancestor.
                if (sourceItem.FullName.Length > destinationItem.FullName.Length) {
                    result.Append('.');
                    sourceItem = sourceItem.Parent;
                } else {
                    // The '.' separator is added only when something is already there, so a plain
                    // item path has no trailing dot.
                    if (name.Length > 0) name.Insert(0, '.');
                    name.Insert(0, !named ? destinationItem.RID.ToString() : destinationItem.Name);
                    destinationItem = destinationItem.Parent;
                }
            }
            if (sourceItem == null || destinationItem == null) return "";
            result.Append(name);
            return result.ToString();
        }

        /// <summary>
        /// Looks only in this helper's container; an unregistered type makes the cast of null fail
        /// for value types and gives null for reference types.
        /// </summary>
        public T GetService<T>() {
            return (T)Services.GetService(typeof(T));
        }

        /// <summary>
        /// Registers the service under its concrete runtime type.
        /// </summary>
        public void AddService(object service) {
            if (service == null) {
                throw new ArgumentNullException();
            }
            Services.AddService(service.GetType(), service);
        }

        /// <summary>
        /// An existing manager is disposed before the new one replaces it, so only one wraps the
        /// project's alarm manager at a time.
        /// </summary>
        public void CreateAlarmManager() {
            if (_alarmManager != null) {
                // 38249 Обращение к базе данных после закрытия проекта
                TimedTrace.WriteTimed("(_alarmManager != null) in IProjectHlp.CreateAlarmManager");
                DisposeAlarmManager();
            }
            _alarmManager = new AlarmManagerHlp(_project.AlarmManager);
        }

        /// <summary>
        /// Exceptions from Dispose are logged, not thrown, and the field is cleared in every case.
        /// </summary>
        public void DisposeAlarmManager() {
            if (_alarmManager == null) return;
            try {
                _alarmManager.Dispose();
            }
            catch (Exception e) {
                AlvaVio.Library.TimedTrace.WriteException(false, e);
            }
            _alarmManager = null;
        }

        public void BeginUndoRecord() {
            _project.BeginUndoRecord();
        }

        public void EndUndoRecord(string operation) {
            _project.EndUndoRecord(operation);
        }

        /// <summary>
        /// Starts a runtime session. It caches the scale, saves the current UI culture, then
        /// switches both ApplicationHlp and the thread to the culture given by the scale's
        /// RTLocaleId. It creates the error tracer, forces RTSystemHost to resolve again, and
        /// issues a new RuntimeGuid.
        /// </summary>
        public void InitRuntime() {
            _scaleCache = new ScaleHlp((IScale)_project.SysObject);
            _prevCulture = Thread.CurrentThread.CurrentUICulture;
            ApplicationHlp.CurrentUICulture = new CultureInfo((int)_scaleCache.RTLocaleId);
            Thread.CurrentThread.CurrentUICulture = ApplicationHlp.CurrentUICulture;
            _errorTracer = new ErrorTracerHlp(_project.ErrorTracer);
            _inRuntime = true;
            _rtSystemHost = null;
            _runtimeGuid = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Ends a runtime session. It first drops content-info caches, then clears runtime-only
        /// state, and restores the UI culture saved by InitRuntime.
        /// </summary>
        public void DoneRuntime() {
            RefreshProjectContentInfo();
            _inRuntime = false;
            _scaleCache = null;
            _errorTracer = null;
            _rtSystemHost = null;
            ApplicationHlp.CurrentUICulture = _prevCulture;
            Thread.CurrentThread.CurrentUICulture = _prevCulture;
        }

        public void ResetRightsList() {
            _rightsList = null;
        }

        /// <summary>
        /// Метод для сохранения проекта. При этом сначала выводится модальное окно сохранения, в котором предлагается указать пути для сохранения проекта и прочих связанных с ним файлов
        /// </summary>
        public void Save() {
            _project.Save();
        }

        /// <summary>
        /// Сохраняет проект с указанным именем.
        /// </summary>
        /// <remarks>Папка, в которой сохраняется проект, должна существовать до вызова метода! Иначе возникнет исключение.</remarks>
        /// <param name="strTargetFile">
        /// <para>Принимает полный путь (по отношению к тому, кто вызвал метод) до файла проекта</para>
        /// <para>Также можно указать только имя файла.
        /// В этом случае проект сохраняется в той же папке, в которой хранится текущий проект</para>
        /// </param>
        /// <param name="createCopy">Создать копию или нет</param>
        public void SaveAs(string strTargetFile, bool createCopy) {
            _project.SaveAs(strTargetFile, createCopy);
        }

        /// <summary>
        /// Возвращает севрер с указанным ip адресом в настройках. Проверяется в рантайме.
        /// </summary>
        /// <param name="checkIP"></param>
        /// <returns></returns>
        public ComputerHlp FindComputerByIP(Func<string, bool> checkIP) {
            // Checks each computer's main addresses, then its redundant ones; the first computer
            // in Computers order with a match wins.
            foreach (ComputerHlp computer in Computers) {
                if (computer.Settings.MainIP.ParseAddresses().Any(checkIP) ||
                    computer.Settings.RedundantIP.ParseAddresses().Any(checkIP)
                    ) {
                    return computer;
                }
            }

            return null;
        }

        /// <summary>
        /// Возвращает севрер с указанным ip адресом в настройках. Проверяется в рантайме.
        /// </summary>
        /// <param name="checkIP"></param>
        /// <param name="isMain">Главный или резервный сервер</param>
        /// <returns></returns>
        public ComputerHlp FindComputerByIP(Func<string, bool> checkIP, ref bool isMain) {
            // Sets isMain only when a computer is found; otherwise the caller's value is left
            // unchanged. Main addresses of a computer take priority over its redundant ones.
            foreach (ComputerHlp computer in Computers) {
                if (computer.Settings.MainIP.ParseAddresses().Any(checkIP)) {
                    isMain = true;
                    return computer;
                }
                if (computer.Settings.RedundantIP.ParseAddresses().Any(checkIP)) {
                    isMain = false;
                    return computer;
                }
            }

            return null;
        }

        // Необходимо для обновления внутреннего кэша системного дерева в DocRef компоненте при переименовании типов документа
        public void RenameDocType(string oldName, string newName, bool undo) {
            // The undo flag is passed as 1 or 0.
            _project.RenameDocType(oldName, newName, undo ? 1 : 0);
        }

        /// <summary>
        /// Clears cached document types and rights so the next access rebuilds them from the
        /// changed system tree.
        /// </summary>
        internal void OnSysTreeItemChanged() {
            _documentTypes = null;
            _rightsList = null;
        }

        public void EndBatchOperation(string caption) => _project.EndBatchOperation(caption,0);

        /// <summary>
        /// The result has one entry per id, in the same order, each wrapped from the object the
        /// project returned at that index.
        /// </summary>
        public ITreeObjectHlp[] ItemsByID(int[] ids) {
            var result = new ITreeObjectHlp[ids.Length];

            _projectInt.ItemsById((uint)ids.Length, ids, out var items);

            for (int i = 0; i < ids.Length; i++)
                result[i] = ITreeObjectHlp.CreateHlp((ITreeObject)items[i]);

            return result;
        }

        public ComputerHlp GetComputerByIndex(int compIndex) {
            return (ComputerHlp) ITreeItemHlp.CreateTreeItemHlp(_project.get_Computer(compIndex));
        }

        public void RefreshImages() {
            _project.RefreshImages();
        }

        public void ResetRTSystemHost() {
            _rtSystemHost = null;
        }

        /// <summary>
        /// Queues a parameter connection by the full names of both pins; nothing is connected until
        /// ApplyConnectionsDelayed runs.
        /// </summary>
        public void AddConnectionDelayed(ITreePinHlp pout, ITreePinHlp pin, bool pathFromPout, IFunkBlock funkBlock) {
            Project.AddPasteConnection(pout.FullName, pin.FullName, pathFromPout ? 1 : 0, EConnectionType.ctParam, funkBlock);
        }

        public void ApplyConnectionsDelayed() => Project.ApplyPasteConnections();

        public delegate void PrepareRuntimeHandler(IProjectHlp project, EPrepareRuntimeState state);
        public delegate void RollbackRuntimeHandler(IProjectHlp project, ERollbackRuntimeState state);
        public delegate void ScadaDocumentHandler(IProjectHlp project, IAttributeHlp attribute);

        public void OnPrepareRuntime(EPrepareRuntimeState state) {
            // Before function blocks are prepared, the host item is reset so that it is resolved
            // again for this run.
            if (state == EPrepareRuntimeState.prsBeforePrepareFB) {
                ResetRTSystemHost();
                // Relies on _scaleCache set by InitRuntime. Calling this with prsBeforePrepareFB before
                // InitRuntime throws a NullReferenceException.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo((int)_scaleCache.RTLocaleId);
            }
            // Handlers are raised with the exception flag set; see FireEvent for how a raised
            // exception reaches the caller.
            FireEvent(PrepareRuntime, true, state);
        }

        public void OnRollbackRuntime(ERollbackRuntimeState state) {
            FireEvent(RollbackRuntime, true, state);
        }

        public void OnAfterOpenProject() {
            FireEvent(AfterOpenProject, true);
        }

        /// <summary>
        /// The new save info is stored and applied before handlers run, so handlers and Version
        /// already see the save being made.
        /// </summary>
        public void OnBeforeSaveProject() {
            // 36898 Неправильно формируется комбинированный файл, если открытый проект сохранить с другим именем
            SystemTreeRootItem.Properties.SetObjectProperty(CatID.Objects, (int)PropID.Objects.ProjectSaveInfo, new ProjectSaveInfo());
            SystemTreeRootItem.ApplyChange(String.Empty);
            FireEvent(BeforeSaveProject, false);
        }

        public void OnAfterSaveProject() {
            FireEvent(AfterSaveProject, false);
        }

        public void OnBeforeCloseProject() {
            FireEvent(BeforeCloseProject, false);
        }

        public void OnBeforeSaveDocument(IAttributeHlp attribute) {
            FireEvent(BeforeSaveDocument, false, attribute);
        }

        public void OnAfterSaveDocument(IAttributeHlp attribute) {
            FireEvent(AfterSaveDocument, false, attribute);
        }

        public event EventHandler BeginUndo;
        public event EventHandler EndUndo;
        public event EventHandler BeginRedo;
        public event EventHandler EndRedo;

        /// <summary>
        /// The four undo and redo events pass false as the first argument to FireEventHlp.
        /// </summary>
        public void FireBeginUndo() {
            FireEventHlp.FireEvent(false, this.BeginUndo, this, EventArgs.Empty);
        }

        public void FireEndUndo() {
            FireEventHlp.FireEvent(false, this.EndUndo, this, EventArgs.Empty);
        }

        public void FireBeginRedo() {
            FireEventHlp.FireEvent(false, this.BeginRedo, this, EventArgs.Empty);
        }

        public void FireEndRedo() {
            FireEventHlp.FireEvent(false, this.EndRedo, this, EventArgs.Empty);
        }

        public event EventHandler AfterOpenProject;
        public event EventHandler BeforeCloseProject;
        public event EventHandler BeforeSaveProject;
        public event EventHandler AfterSaveProject;
        public event PrepareRuntimeHandler PrepareRuntime;
        public event RollbackRuntimeHandler RollbackRuntime;
        public event ScadaDocumentHandler BeforeSaveDocument;
        public event ScadaDocumentHandler AfterSaveDocument;

        /// <summary>
        /// Passes EventArgs.Empty, so EventHandler subscribers receive this helper and empty
        /// arguments.
        /// </summary>
        private void FireEvent(MulticastDelegate eventToFire, bool throwException) {
            FireEvent(eventToFire, throwException, EventArgs.Empty);
        }

        /// <summary>
        /// Prepends this helper to the arguments, so handlers get (project, ...) as their delegate
        /// types declare. When the raised exception carries an inner exception, that inner one is
        /// thrown instead of the wrapper; otherwise the exception is rethrown as is.
        /// </summary>
        private void FireEvent(MulticastDelegate eventToFire, bool throwException, params object[] args) {
            try {
                var fireArguments = new object[args.Length + 1];
                fireArguments[0] = this;
                Array.Copy(args, 0, fireArguments, 1, args.Length);
                FireEventHlp.FireEventWithArgs(throwException, eventToFire, fireArguments);
            } catch (Exception ex) {
                if (ex.InnerException != null) {
                    throw ex.InnerException;
                }
                throw;
            }
        }

        /// <summary>
        /// Binds an attached helper to its host project. It sets up root storage in the Config
        /// folder, then announces the project to SelbeLiaHlp, so subscribers see a fully bound
        /// helper.
        /// </summary>
        void IServicesHolder.InitServicesHolder(object pUnkHost) {
            _attachedProject = true;
            Project = (IProject)pUnkHost;
            RootStorage = new RootStorageContainer(ConfigLocation);
            SelbeLiaHlp.Instance.FireInitProject(this);
        }

        /// <summary>
        /// Resolves the named service and requires it to implement IRequestProcessor. Any failure,
        /// including a missing service, is logged and then rethrown to the caller.
        /// </summary>
        string IServicesHolder.Process(string bstrService, string bstrRequest) {
            try {
                object service = ((IServicesHolder)this).GetService(bstrService);
                if (service == null) {
                    throw new Exception("Сервис " + bstrService + " не найден");
                }
                IRequestProcessor processor = service as IRequestProcessor;
                if (processor == null) {
                    throw new Exception(bstrService + " не реализует IRequestProcessor");
                }
                return processor.Process(this, bstrRequest);
            } catch (Exception ex) {
                TimedTrace.WriteException(false, ex);
                throw;
            }
        }

        /// <summary>
        /// The name is resolved first as a CLR type name, then as an object-factory id. Lookup
        /// order is the runtime service (only in runtime with an RTManager), then this helper's
        /// container, then the application-wide container. A name that resolves to no type throws.
        /// </summary>
        public object GetService(string bstrService) {
            Type t = Type.GetType(bstrService);
            if (t == null) {
                t = ObjectFactoryService.GetTypeById(bstrService);
            }
            if (t == null) {
                throw new Exception("Не могу найти тип службы: " + bstrService);
            }
            object obj;
            if (_inRuntime && RTManager.HasInstance) {
                // Service instance for runtime
                obj = RTManager.Instance.GetService(t);
                if (obj != null) return obj;
            }
            // Service instance for designer
            obj = Services.GetService(t);
            if (obj != null) return obj;
            // Try to find service in hosting container
            return SelbeLiaHlp.Instance.Services.GetService(t);
        }

        /// <summary>
        /// Disposes the service container if it is disposable, then clears every event so
        /// subscribers are released, and drops all cached references. Members that read _project or
        /// Services no longer work afterwards.
        /// </summary>
        public void Dispose() {
            if (Services is IDisposable disposableServices)
                disposableServices.Dispose();

            BeginUndo = null;
            EndUndo = null;
            BeginRedo = null;
            EndRedo = null;
            AfterOpenProject = null;
            BeforeCloseProject = null;
            BeforeSaveProject = null;
            AfterSaveProject = null;
            PrepareRuntime = null;
            RollbackRuntime = null;
            BeforeSaveDocument = null;
            AfterSaveDocument = null;
            Images = null;
            _project = null;
            _hlpBySpheraId = null;
            Services = null;
            _alarmManager = null;
            _errorTracer = null;
            _systemRoot = null;
            _objectRoot = null;
            _scaleCache = null;
            RootStorage = null;
            _rightsList = null;
            _documentTypes = null;
            _prevCulture = null;
            _projectContentInfo = null;
            _projectInt = null;
            _rtSystemHost = null;
        }
    }

}
