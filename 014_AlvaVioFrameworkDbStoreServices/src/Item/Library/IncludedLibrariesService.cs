/*
 * Manages which external library projects are included under this item. It scans the current
 * libraries folder and the system libraries folder for library projects whose type maps to one of
 * this item's child item types, and caches that list. It inserts a chosen library as a child item
 * inside an undoable transaction. A FileSystemWatcher on the custom libraries folder clears the
 * cached list on any change, so the next read of AvailableLibraries rescans. OnInstanceAttached
 * starts the watcher and installs the child-naming function. The "ExternalLibrary.Include" and
 * "CopyToLibrary" commands are offered as subcommands, and each is then run by ExecuteCommand with
 * the parameter its subcommand carries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.LibraryManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.DbStore.Services.Item.Library.Persistance;
using AlvaVio.Framework.DbStore.Properties;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using SelbeLia.Scheme.Services;

namespace AlvaVio.Framework.DbStore.Services.Item.Library
{
    /// <summary>
    /// Registered under both the core interface and its own concrete type, so it can be resolved
    /// either way.
    /// </summary>
    [ServiceRegisterType(typeof(Core.Services.Base.IIncludedLibrariesService))]
    [ServiceRegisterType(typeof(IncludedLibrariesService))]
    [ServiceDefinition(typeof(IncludedLibrariesServiceConfig), LoadOrder = 50)]
    public class IncludedLibrariesService : ItemService, Core.Services.Base.IIncludedLibrariesService, IDisposable
    {
        /// <summary>
        /// Lazily filled cache of includable libraries; null means "rescan on next read", which is
        /// what the watcher handler sets.
        /// </summary>
        private List<ProjectInfo>                        _availableLibraries;
        
        // Relative path from config store
        private const string                             SystemLibrariesRelativePath = "Config\\Library";
        /// <summary>
        /// Built once on first read of LibraryProjectTypes and never rebuilt afterwards.
        /// </summary>
        private Dictionary<ProjectType, ItemType>        _libraryProjectTypes;

        /// <summary>
        /// Watches only CustomLibrariesPath; it stays inactive when that path is empty.
        /// </summary>
        private FileSystemWatcher       _watcher         = new FileSystemWatcher();

        public IncludedLibrariesServiceConfig Config => (IncludedLibrariesServiceConfig)ServiceConfig;

        protected override void OnInstanceAttached()
        {
            // Base attach runs first, because the code below reads ProjectInstance and
            // ItemInstance.
            base.OnInstanceAttached();
            var libraryFolderFullPath = CustomLibrariesPath;
            if (!string.IsNullOrEmpty(libraryFolderFullPath))
            {
                // The folder must exist before it is assigned to _watcher.Path.
                if (!Directory.Exists(libraryFolderFullPath))
                {
                    Directory.CreateDirectory(libraryFolderFullPath);
                }
                // Each handler is removed before it is added, so attaching more than once still
                // leaves exactly one subscription per event.
                _watcher.Deleted -= _watcher_Change;
                _watcher.Deleted += _watcher_Change;
                _watcher.Renamed -= _watcher_Change;
                _watcher.Renamed += _watcher_Change;
                _watcher.Changed -= _watcher_Change;
                _watcher.Changed += _watcher_Change;
                _watcher.Created -= _watcher_Change;
                _watcher.Created += _watcher_Change;

                _watcher.Path = libraryFolderFullPath;
                // Events start only after Path is set; from then on, any create, change, rename or
                // delete in the folder drops the cache.
                _watcher.EnableRaisingEvents = true;
            }
            var itemInstance = base.ItemInstance;

            var managementService = itemInstance.ManagementService;
            // New children of this item get names from ChildNameCreationFunc, which avoids clashes
            // with library names as well as sibling names.
            managementService.ChildNameCreationFunc = ChildNameCreationFunc;
        }


        private string ChildNameCreationFunc(ItemInstance childItem, ChildItemDef def)
        {
            // Returning null here produces no generated name for definitions that are missing or
            // controlled by the parent.
            if (def == null || def.ControlledByParent)
            {
                return null;
            }

            string displayName;

            var patternDisplayName  = def.DisplayNameOrTypeName;
            var formatDisplayName   = def.DisplayNameFormat;
            var defaultCount        = 0;

            var existCollection = ItemInstance.ManagementService.GetExistingNamesForNewItem(childItem);

            // Tries counts 1, 2, 3 and so on: if the name formatted with count 1 is already used
            // by an existing item or matches a ProjectName in AvailableLibraries, count 2 is
            // tried, and the first free name is returned.
            do
            {
                defaultCount++;
                displayName         = ItemsManagementService.FormatDisplayName(patternDisplayName, formatDisplayName, defaultCount);
            } while (existCollection.Contains(displayName) || AvailableLibraries.Any(info => info.ProjectName == displayName));

            return displayName;
        }

        public string CustomLibrariesPath => ProjectInstance.StoreProjectService.CustomLibrariesPath;

        /// <summary>
        /// Runs on the watcher's thread; it only nulls the cache, and the rescan happens under the
        /// lock in AvailableLibraries.
        /// </summary>
        void _watcher_Change(object sender, FileSystemEventArgs e)
        {
            _availableLibraries = null;
        }

        public string CurrentLibrariesPath
        {
            get
            {
                // Resolution order: a non-empty custom path wins; otherwise null when the project
                // was opened read-only; otherwise the project's LocationBase.
                if (!string.IsNullOrEmpty(CustomLibrariesPath))
                {
                    return CustomLibrariesPath;
                }

                if (ProjectInstance.StoreProjectService.OpenedAsReadOnly)
                {
                    return null;
                }
                return ProjectInstance.StoreProjectService.LocationBase;
            }
        }
        
        public override Command[] GetSubcommands(Command command) {
            switch (command.CommandName)
            {
                // One subcommand per library not yet included, carrying the ProjectInfo itself as
                // parameter; ExecuteCommand handles that case after the switch.
                case "ExternalLibrary.Include":
                    var commandList = new List<Command>();
                    var libraries = GetNotInsertedAvailableLibraries();
                    if (libraries != null)
                    {
                        foreach (var lib in libraries)
                        {
                            commandList.Add(new Command
                                            {
                                                CommandName = "ExternalLibrary.Include",
                                                CommandParameter = lib,
                                                DisplayName = lib.ProjectName
                                            });
                        }
                    }
                    return commandList.ToArray();
                case "CopyToLibrary":
                    var result = new List<Command>();
                    var selectionService = ItemInstance.ProjectInstance.GetService<SelectionService>();
                    if (selectionService != null)
                    {
                        // Offers one entry per child that has a LibraryManagementService and
                        // accepts "Library.MoveToLibrary" for the current selection; the child
                        // itself becomes the parameter.
                        foreach (var item in ItemInstance.OrderedChilds)
                        {
                            var service = item.GetService<LibraryManagementService>();
                            if (service != null)
                            {
                                var parameter = new MoveToLibraryCommandParameter
                                                {
                                                    Items = selectionService.CurrentSelection.ToArray()
                                                };
                                if (service.CanExecuteCommand("Library.MoveToLibrary", parameter))
                                {
                                    result.Add(new Command
                                               {
                                                   CommandName      = "CopyToLibrary",
                                                   CommandParameter = item,
                                                   CommandType      = CommandType.Single,
                                                   DisplayName      = item.DisplayName ?? item.ItemType.DisplayName
                                               });
                                }
                            }
                        }
                    }
                    return result.ToArray();
                default:
                    return base.GetSubcommands(command);
            }
        }

        /// <summary>
        /// Nests the work under the long operation already running, if there is one; otherwise it
        /// creates a new long operation with one step. The operation is disposed when the block
        /// ends, and a null codeBlock yields null.
        /// </summary>
        private T InsertLibraryWithProgressBar<T>(string name, Func<ILongOperation, T> codeBlock) where T : class
        {
            var uiService = ProjectInstance.GetService<IUIService>();
            var currentLongOp = uiService.GetCurrentLongOperation();
            var longOp = currentLongOp?.StartNestedLongOperation(1, name);
            if (longOp == null)
                longOp = uiService.CreateLongOperation(name, 1);
            using (longOp)
            {
                return codeBlock?.Invoke(longOp);
            }
        }

        public override object ExecuteCommand(string command, object commandParameter) {
            switch (command)
            {
                case "ExternalLibrary.Include":
                    // A string parameter is parsed into a ProjectInfo. Any other parameter falls
                    // through the break to the ProjectInfo check below.
                    if (commandParameter is string)
                    {
                        var info = ProjectInfo.Parse((string)commandParameter);
                        return InsertLibraryWithProgressBar(Resources.LongOperationMessage_Подключение_библиотеки, longOp =>
                            {
                                return InsertLibrary(info, longOp);
                            });
                    }
                    break;
                case "CopyToLibrary":
                    var mainItem = (commandParameter as ItemInstance);
                    if (mainItem == null)
                    {
                        // Each missing prerequisite (child item, its library service, selection
                        // service) returns false rather than throwing.
                        return false;
                    }
                    var libraryService = mainItem.GetService<LibraryManagementService>();
                    if (libraryService == null)
                    {
                        return false;
                    }
                    // The selection is read again at execution time, so it may differ from the one
                    // CanExecuteCommand saw when the subcommand was built.
                    var selectionService = ItemInstance.ProjectInstance.GetService<SelectionService>();
                    if (selectionService == null) {
                        return false;
                    }
                    var parameter = new MoveToLibraryCommandParameter {
                        Items = selectionService.CurrentSelection.ToArray()
                    };
                    return ItemCommandsPresenterService.ExecuteCommand(libraryService, "Library.MoveToLibrary", parameter);
                default:
                    return base.ExecuteCommand(command, commandParameter);
            }
            // Reached only for "ExternalLibrary.Include" with a non-string parameter; subcommands
            // from GetSubcommands pass a ProjectInfo and land here.
            if (commandParameter is ProjectInfo lib)
                return InsertLibraryWithProgressBar(Resources.LongOperationMessage_Подключение_библиотеки, longOp => InsertLibrary(lib, longOp));

            // Returns null when the include parameter is neither a string nor a ProjectInfo.
            return null;
        }


        public ItemInstance InsertLibrary(string libraryName, ProjectType libraryProject)
        {
            // The overload without a long operation passes null for longOperation.
            var info = new ProjectInfo(libraryName, "", libraryProject);
            return InsertLibrary(info);
        }

        public ItemInstance InsertLibrary(ProjectInfo info, ILongOperation longOperation = null)
        {
            using (var log = longOperation.StartNestedOrStub(1))
            {
                // The previous value of the shared refreshing flag is saved so the finally block
                // can restore it, whether the insert succeeds, returns early or throws.
                var onLibsRefresh = CommonSettings.IsLibrariesRefreshing;
                try
                {
                    log.DisplayText(Resources.LongOperationMessage_Проверка_возможности_подключения);
                    CommonSettings.IsLibrariesRefreshing = true;
                    // A library already included under the same reference name is not inserted
                    // twice; the result is null.
                    if (ItemInstance.FindChildByRefName(info.ProjectName) != null)
                    {
                        return null;
                    }

                    // With no project type given, the type is read from the library store itself,
                    // and a missing store or project is an error.
                    if (info.ProjectType == null)
                    {
                        bool isAvailable;
                        var libInstance = FindStoreService(info.ProjectName, out isAvailable);
                        
                        if (libInstance == null || !libInstance.StoreService.IsProjectExists)
                        {
                            throw new InvalidOperationException($"Библиотека '{info.ProjectName}' не найдена");
                        }
                        info.TypeName = libInstance.StoreService.ProjectType.TypeName; 
                    }
                    // Fails when neither the exact project type nor any listed compatible type
                    // maps to a child item type of this item.
                    var externalType = GetExternalItemType(info);
                    if (externalType == null)
                    {
                        throw new InvalidOperationException($"Библиотеку '{info.ProjectName}' нельзя подключить к данному проекту, тип '{info.ProjectTypeDisplayName}' не поддерживается");
                    }

                    // Inserting the child and refreshing its cache share one transaction, which is
                    // committed only after both steps complete.
                    using (var transaction = ItemInstance.ActionManager.CreateTransaction("Подключение библиотеки " + info.ProjectName))
                    {
                        var result = ItemInstance.ManagementService.InsertChild(externalType, info.ProjectName, log);
                        log.DisplayText(Resources.LongOperationMessage_кэширование_библиотеки);
                        UpdateImageCache(result);

                        log.DisplayText(Resources.LongOperationMessage_завершение_операции);
                        transaction.Commit();
                        return result;
                    }
                }
                finally
                {
                    CommonSettings.IsLibrariesRefreshing = onLibsRefresh;
                }
            }
        }

        /// <summary>
        /// Exceptions are traced rather than rethrown, so a cache failure does not abort the insert
        /// that called it.
        /// </summary>
        public static void UpdateImageCache(ItemInstance lib) {
            try {
            }
            catch (Exception exception) {
                TimedTrace.WriteException(false, exception);
            }
        }

        public ItemType GetExternalItemType(ProjectInfo info)
        {
            ItemType externalType = null;
            // Exact match first. Only when that fails is CompatibleProjectTypes used: for "A,B",
            // the first map entry whose TypeName equals "A" or "B" wins. Entries are compared
            // exactly as split, without trimming.
            if (!LibraryProjectTypes.TryGetValue(info.ProjectType, out externalType) && info.CompatibleProjectTypes != null)
            {
                externalType = LibraryProjectTypes.FirstOrDefault(pair => info.CompatibleProjectTypes.Split(',').Contains(pair.Key.TypeName)).Value;
            }
            return externalType;
        }

        public IEnumerable<ProjectInfo> GetNotInsertedAvailableLibraries()
        {
            var availLibraries = AvailableLibraries;
            // Library references already present as ungrouped children, keyed by RefName.
            var existingLibs = new HashSet<string>(ItemInstance.UngroupedChilds.Select(item => item.RefName));
            // Lazy query: the existing names are captured now, but the filter runs on enumeration.
            // The project's own name is excluded so it cannot include itself.
            return availLibraries.Where(info => !existingLibs.Contains(info.ProjectName) && info.ProjectName != ProjectInstance.Name);
        }

        public List<ProjectInfo> AvailableLibraries
        {
            get
            {
                // The lock makes concurrent readers wait for a single scan instead of each filling
                // the cache.
                lock (this)
                {
                    if (_availableLibraries == null)
                    {
                        using (var firebirdStore = (StoreInstance) CommonStores.FirebirdStore.CreateInstance())
                        {
                            var storeService = firebirdStore.StoreService;

                            // Keeps projects whose own type is mapped, or whose comma-separated
                            // compatible types name any mapped type.
                            Func<ProjectInfo, bool> filter = info =>
                                                             (info.ProjectType != null && LibraryProjectTypes.ContainsKey(info.ProjectType)) ||
                                                             ((info.CompatibleProjectTypes != null) && LibraryProjectTypes.Any(pair => info.CompatibleProjectTypes.Split(',').Contains(pair.Key.TypeName)));                                                        ;
                            
                            
                            // With no current libraries path (read-only project without a custom
                            // path), only system libraries are listed.
                            var result = CurrentLibrariesPath != null
                                    ? storeService.ScanExistingProjects(CurrentLibrariesPath, DataAccessRights.Restriced, 1000).Where(filter).ToList()
                                    : new List<ProjectInfo>();

                            var sysLibraries = storeService.ScanExistingProjects(SysLibrariesFullPath, DataAccessRights.ReadOnly, 1000).Where(filter);
                            foreach (var projectInfo in sysLibraries)
                            {
                                // A library in the current path shadows a system library of the
                                // same ProjectName, so each name appears once.
                                if (result.All(info => info.ProjectName != projectInfo.ProjectName))
                                {
                                    result.Add(projectInfo);
                                }
                            }
                            _availableLibraries = result;
                        }

                    }
                    return _availableLibraries;
                }
            }
        }

        public Dictionary<ProjectType, ItemType> LibraryProjectTypes
        {
            get
            {
                if (_libraryProjectTypes == null)
                {
                    _libraryProjectTypes = new Dictionary<ProjectType, ItemType>();
                    
                    // Derived from the child item definitions allowed at this item's position.
                    var childDefs = ItemInstance.ManagementService.ItemPositionForChildItems.ItemDef.ChildItems;
                    foreach (var childDef in childDefs)
                    {
                        var serviceConfig = childDef.ItemType.GetServiceConfig<LibraryReferenceServiceConfig>(typeof(LibraryReferenceService));
                        if (serviceConfig?.LibraryProjectType != null)
                        {
                            // Maps the library project type declared in a child type's
                            // LibraryReferenceService config to that child type; if two child
                            // types declare the same project type, the later one replaces the
                            // earlier.
                            _libraryProjectTypes[serviceConfig.LibraryProjectType] = childDef.ItemType;
                        }
                    }
                }
                return _libraryProjectTypes;
            }
        }
        
        public StoreInstance FindStoreService(ItemInstance libItem, out bool isSystem)
        {
            // Uses RefName when set and falls back to DisplayName.
            var libName = libItem.RefName ?? libItem.DisplayName;
            return FindStoreService(libName, out isSystem);
        }

        public StoreInstance FindStoreService(string libName, out bool isSystem)
        {
            // The caller receives this store instance; it is not disposed here.
            var store = (StoreInstance) CommonStores.FirebirdStore.CreateInstance();
            var firebirdStore = store.GetService<StoreService>();
            
            // The system folder is checked first, so a system library wins over a same-named one
            // in the current path.
            firebirdStore.SetLocationByProjectName(SysLibrariesFullPath, libName);
            if (firebirdStore.IsProjectExists)
            {
                isSystem = true;
                return store;
            }
            isSystem = false;
            
            if (CurrentLibrariesPath == null)
            {
                return null;
            }
            firebirdStore.SetLocationByProjectName(CurrentLibrariesPath, libName);
            
            // Returned without checking existence, so callers must test
            // StoreService.IsProjectExists themselves, as InsertLibrary does. Null only when the
            // library is not a system one and there is no current libraries path.
            return store;
        }

        public void Dispose()
        {
            if (_watcher != null)
            {
                _watcher.Dispose();
                // Nulling the field makes a second Dispose call a no-op.
                _watcher = null;
            }
        }

        public void RefreshLibraries()
        {
            foreach (var childService in ItemInstance.Childs)
            {
                string refName;
                var libraryService = childService.GetService<LibraryReferenceService>();
                // Only children backed by a LibraryReferenceService that report a pending refresh
                // are refreshed, and items are requested again after each one.
                if (libraryService != null && libraryService.NeedRefresh(out refName))
                {
                    libraryService.RefreshLibrary(false);
                    ProjectInstance.RequestItems(null, null, true);
                }
            }
        }

        /// <summary>
        /// The system libraries folder sits under the types manager config path, for example
        /// "&lt;config&gt;\Config\Library".
        /// </summary>
        public string SysLibrariesFullPath => Path.Combine(TypesManager.Instance.ConfigPath, SystemLibrariesRelativePath);
    }
}
