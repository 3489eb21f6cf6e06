/*
 * Keeps an included-library item in a project and a separate library project in step, in both
 * directions. Event handlers on the item set HasChanged when its name, its children's serialized
 * properties or its children's links are edited outside a recorded action in the item's scope. The
 * _inRefresh flag keeps a running refresh from setting that flag for child edits. RefreshLibrary
 * pulls the library in: it opens the library project, matches project items to library items by
 * OriginId or RefName path, then deletes, creates and overwrites project items and links.
 * SaveLibraryChanges pushes the other way, into an opened or newly created library project. Both
 * work inside undoable transactions and store the library's last transaction id, commit time and
 * project id on the item, which NeedRefresh and LastRefreshVersion read later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.Library;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.DbStore.Properties;
using AlvaVio.Framework.DbStore.Services.Item.Library;
using AlvaVio.Framework.DbStore.Services.Store.DbStore;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AlvaVio.Library;
using AlvaVio.Library.LanguageService;
using SelbeLia.Scheme.Services;

namespace AlvaVio.Framework.DbStore.Services.Item.Library
{
    /// <summary>
    /// The service is registered under its interface and under its concrete type, matching the two
    /// lookups used in this class: GetService&lt;ILibraryReferenceService&gt;() and
    /// GetService&lt;LibraryReferenceService&gt;() on other library items.
    /// </summary>
    [ServiceDefinitionAttribute(typeof(LibraryReferenceServiceConfig))]
    [ServiceRegisterType(typeof(ILibraryReferenceService))]
    [ServiceRegisterType(typeof(LibraryReferenceService))]
    public class LibraryReferenceService : ItemService, ILibraryReferenceService
    {
        /// <summary>
        /// True only while RefreshLibrary or the creation refresh runs; the finally blocks reset
        /// it. OnChanged reads it so that the child edits a refresh makes do not set HasChanged.
        /// </summary>
        bool _inRefresh;
        /// <summary>
        /// Cache behind CanSaveChanges. Null means not computed yet. A RefName or DisplayName
        /// change on the item sets it back to null, so the next read asks the store again.
        /// </summary>
        bool? _canSaveChanges;
        /// <summary>
        /// Item property holding the TransId of the library's last transaction seen at the last
        /// refresh or save; with the commit time below it drives LastRefreshVersion and the
        /// incremental check in a refresh.
        /// </summary>
        private const string PropertyLastTransId = "LastTransId";
        private const string PropertyLastTransCommitTime = "LastTransCommitTime";
        /// <summary>
        /// Set to true by the change handlers and to false (save) or reset (refresh) once the item
        /// and the library match again; CanExecuteCommand reads it before offering SaveChanges.
        /// </summary>
        private const string PropertyHasChanged = "HasChanged";
        /// <summary>
        /// nameof keeps the stored property names the same as the public getters that read them.
        /// </summary>
        private const string PropertyLibraryProjectId = nameof(LibraryProjectId);
        private const string PropertyLibraryDisplayName = nameof(LibraryDisplayName);

        /// <summary>
        /// These four subscriptions are the only places HasChanged is set to true; the refresh and
        /// save paths below set or reset it themselves.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            ItemInstance.ItemChanged += ItemInstance_ItemChanged;
            ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
            ItemInstance.ChildItemLinkChanged +=ItemInstance_ChildItemLinkChanged;
            ItemInstance.ChildItemPropertyChanged +=ItemInstance_ChildItemPropertyChanged;
        }

        /// <summary>
        /// Handles edits to the library item itself, not its children. Only RefName and DisplayName
        /// count. HasChanged is set directly rather than through OnChanged, so this fires even
        /// during a refresh. The stored transaction id and commit time are reset, which makes
        /// NeedRefresh and the refresh's incremental check compare against whatever
        /// GetPropertyValue yields for the missing values.
        /// </summary>
        void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            //При изминении свойства в рабочей копии
            if (!e.IsRecordedActionInScope(ItemInstance))
            {
                // Any other property of the library item itself changes nothing here.
                if (e.PropertyType == CommonProperties.RefName || e.PropertyType == CommonProperties.DisplayName)
                {

                    ItemInstance.ResetProperty(PropertyLastTransId);
                    ItemInstance.ResetProperty(PropertyLastTransCommitTime);
                    ItemInstance.SetProperty(PropertyHasChanged, true);
                    // Dropping the cached value makes CanSaveChanges call FindStoreService again
                    // on its next read.
                    this._canSaveChanges = null;
                }
            }
        }

        /// <summary>
        /// Only SetProperty actions on serialized property types count. SaveLibraryChanges neither
        /// copies nor clears NonSerialized properties, so changing them leaves nothing to save.
        /// </summary>
        void ItemInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            //При изминении свойства в рабочей копии
            if (!e.IsRecordedActionInScope(ItemInstance) && e.Action == NotifyItemPropertyChangedAction.SetProperty)
            {
                // A null PropertyType is ignored rather than treated as a change.
                if (e.PropertyType != null && !e.PropertyType.NonSerialized)
                    OnChanged();
            }
        }
        /// <summary>
        /// An added or removed link marks a change only when its other end is inside this library
        /// item per IsChild; links whose other end is elsewhere in the project are ignored.
        /// </summary>
        private void ItemInstance_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            //При изминении отношения в рабочей копии
            if (!e.IsRecordedActionInScope(ItemInstance))
            {
                if (e.Action == NotifyItemLinkChangedAction.AddLink || e.Action == NotifyItemLinkChangedAction.RemoveLink)
                {
                    if (ItemInstance.IsChild(e.OtherItem))
                    {
                        OnChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Shared change marker for child edits. A refresh rewrites children through the same
        /// events, so the marker is skipped while _inRefresh is set.
        /// </summary>
        private void OnChanged()
        {
            if (!_inRefresh)
                ItemInstance.SetProperty(PropertyHasChanged, true);
        }
        /// <summary>
        /// The cast holds because the ServiceDefinition attribute ties this service to
        /// LibraryReferenceServiceConfig.
        /// </summary>
        LibraryReferenceServiceConfig Config => (LibraryReferenceServiceConfig)this.ServiceConfig;
        /// <summary>
        /// Only the Created action is handled; every other item-change action passes through
        /// without effect.
        /// </summary>
        void ItemInstance_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
        {
            if (e.Action == NotifyItemChangedAction.Created)
            {
                // A newly included library is filled from its project at once; the refresh does not
                // throw when the library is missing, and _inRefresh keeps the refresh's own child
                // changes from setting HasChanged.
                _inRefresh = true;
                try
                {
                    // Passing true for updateRecursive also refreshes the opened library's nested
                    // libraries and already-included dependent libraries that report NeedRefresh.
                    RefreshLibraryInternal(false, true, null);
                }
                catch (Exception ex)
                {
                    // The message is prefixed with the library's display name, so the caller can
                    // tell which library failed; the original exception stays as InnerException.
                    throw new InvalidOperationException(string.Format("Ошибка обновления библиотеки {0} : {1}", ItemInstance.DisplayName, ex.Message), ex);
                }
                finally
                {
                    _inRefresh = false;
                }
            }
        }
        /// <summary>
        /// User-level refresh. Unlike the creation path, a missing library throws. The shared
        /// CommonSettings.IsLibrariesRefreshing flag is saved and restored instead of cleared.
        /// RefreshLibraryInternal calls RefreshLibrary on dependent libraries, so a nested call
        /// restores true and only the outermost call puts back the original value.
        /// </summary>
        public void RefreshLibrary(bool updateRecursive = false, ILongOperation longOperation = null)
        {
            _inRefresh = true;
            bool wasLibRefreshFlag = CommonSettings.IsLibrariesRefreshing;
            CommonSettings.IsLibrariesRefreshing = true;
            try
            {
                RefreshLibraryInternal(true, updateRecursive, longOperation);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(string.Format("Ошибка обновления библиотеки {0} : {1}", ItemInstance.DisplayName, ex.Message), ex);
            }
            finally
            {
                _inRefresh = false;
                CommonSettings.IsLibrariesRefreshing = wasLibRefreshFlag;
            }
        }
        /// <summary>
        /// The library item's ungrouped parent holds the included libraries. Its
        /// IIncludedLibrariesService is asked where a given library item is stored. The ?. below
        /// covers a parent without that service.
        /// </summary>
        IIncludedLibrariesService IncludedLibrariesService => ItemInstance.UngroupedParent.GetService<IIncludedLibrariesService>();
        /// <summary>
        /// Returns null, with isSystem false, when the parent has no IIncludedLibrariesService.
        /// Callers treat the result as disposable and wrap it in using.
        /// </summary>
        public StoreInstance FindStoreService(out bool isSystem)
        {
            isSystem = false;
            return IncludedLibrariesService?.FindStoreService(ItemInstance, out isSystem);
        }

        /// <summary>
        /// Enables Refresh only if the library's store is found and its project exists. Enables
        /// SaveChanges only if the item has changes, the library is writable and no password is
        /// set. Every other command is enabled.
        /// </summary>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            if (command == "ExternalLibrary.Refresh")
            {
                bool isSystem;
                // The store handle is disposed as soon as the existence check is done; nothing
                // from it is kept.
                using (var loc = FindStoreService(out isSystem))
                {
                    if (loc == null || !loc.StoreService.IsProjectExists)
                        return false;
                }
                return true;
            }

            if (command == "ExternalLibrary.SaveChanges")
            {
                if (!ItemInstance.GetPropertyValue<bool>(PropertyHasChanged)) //нет изменений
                    return false;
                // CanSaveChanges is cached, so repeated command-state queries do not reopen the
                // store each time.
                if (!CanSaveChanges)
                    return false;

                // A non-empty Password property on the library item blocks saving back; a null or
                // empty value allows it.
                string pwd = ItemInstance.FindPropertyValue<string>(CommonProperties.Password, (string)null);
                if (!string.IsNullOrEmpty(pwd))
                    return false;

                return true;
            }

            return true;
        }

        /// <summary>
        /// True when the library can't be located or its project doesn't exist yet, because
        /// SaveLibraryChanges then creates it. False only for an existing read-only project.
        /// Computed once, then served from _canSaveChanges until a rename clears it.
        /// </summary>
        public bool CanSaveChanges
        {
            get
            {
                if (_canSaveChanges == null)
                {
                    bool isSystem;
                    using (var loc = FindStoreService(out isSystem))
                    {
                        _canSaveChanges = loc == null || !loc.StoreService.IsProjectExists ||
                                          !loc.StoreService.IsProjectReadOnly;
                    }
                }
                return _canSaveChanges.Value;
            }
        }

        /// <summary>
        /// Идентификатор проекта библиотеки, запомненный при ее обновлении
        /// </summary>
        public string LibraryProjectId
        {
            // Written at the end of each refresh and save. Both compare it with the opened
            // library's ProjectId: equal ids mean an incremental update, different ids mean
            // replacement or an overwrite question.
            get { return ItemInstance.GetPropertyValue<string>(PropertyLibraryProjectId); }
        }

        /// <summary>
        /// Under English culture the item's own DisplayName is returned. Otherwise the library's
        /// localized name stored at the last refresh is returned, falling back to DisplayName when
        /// none was stored.
        /// </summary>
        public string LibraryDisplayName
        {
            get
            {
                if (LanguageService.IsEnglishCulture)
                    return ItemInstance.DisplayName;
                return ItemInstance.GetPropertyValue<string>(PropertyLibraryDisplayName) ?? ItemInstance.DisplayName;
            }
        }

        /// <summary>
        /// Both commands run inside a long operation from ExecuteLongOperation. Refresh ignores the
        /// operation handle, while SaveChanges receives it as the parent for its nested progress.
        /// The method returns null for every command.
        /// </summary>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            if (command == "ExternalLibrary.Refresh")
            {
                ExecuteLongOperation(Resources.LongOperationMessage_Обновление_библиотеки,
                    longOp =>
                    {
                        RefreshLibrary();

                    });
            }
            else if (command == "ExternalLibrary.SaveChanges")
            {
                ExecuteLongOperation(Resources.LongOperationMessage_Сохранение_изменений_в_библиотеке, SaveLibraryChanges);
            }

            return null;
        }

        /// <summary>
        /// Creates a one-step long operation through the project's IUIService, passes it to the
        /// block and disposes it when the block ends, also when the block throws.
        /// </summary>
        private void ExecuteLongOperation(string name, Action<ILongOperation> codeBlock)
        {
            using (var longOperation = ProjectInstance.GetService<IUIService>().CreateLongOperation(name, 1))
            {
                if (codeBlock != null)
                    codeBlock(longOperation);
            }
        }

        /// <summary>
        /// Pushes the project's copy of the library into the library project. Steps: check the
        /// store, load the subtree, collect outside links and dependent libraries, ask the user,
        /// open or create the project, map items by OriginId or RefName, copy properties, sync
        /// links, delete orphans, commit the library transaction, store the bookkeeping, commit the
        /// project transaction, save the library project.
        /// </summary>
        public void SaveLibraryChanges(ILongOperation topLongOperation = null)
        {
            bool isLibraryProject;
            using (var libLocationInfo = this.FindStoreService(out isLibraryProject))
            {
                // Only a missing store throws here. A store whose project doesn't exist yet is
                // valid: the project is created further down.
                if (libLocationInfo == null)
                    throw new InvalidOperationException("Не найдена библиотека : " + ItemInstance.DisplayName);

                // Plans seven progress steps; each Tick below advances one.
                using (var globalOperation = topLongOperation.StartNestedOrStub(7))
                {
                    var libraryStoreService = libLocationInfo.StoreService;

                    bool libProjectExists = libraryStoreService.IsProjectExists;
                    // An existing project that reports read-only, for example already open
                    // elsewhere, aborts before any change is made.
                    if (libProjectExists && libraryStoreService.IsProjectReadOnly)
                        throw new InvalidOperationException(
                            $"Проект библиотеки уже открыт или недоступен для изменения :\n{libraryStoreService.Location}");

                    // Loads every child of the library item and the items they link to, so
                    // FindLibraryErrors and the mapping below see the whole subtree and its
                    // outside link targets.
                    ProjectInstance.RequestItems(new[] { ItemInstance },
                            ItemReaderRequestFollowLinks.AllChildsWithReferences, true);

                    // Filled by FindLibraryErrors with the other included ExternalLibrary items
                    // that this subtree links into.
                    HashSet<ItemInstance> dependencyLibrarys = new HashSet<ItemInstance>();

                    List<string> libraryErrorList = FindLibraryErrors(dependencyLibrarys);
                    List<ItemInstance> dependentLibrariesForUserShow = new List<ItemInstance>();
                    // Only dependent libraries that could be saved right now (changed, writable,
                    // no password) are offered. The rest stay in dependencyLibrarys and are only
                    // registered in the nested libraries folder later.
                    dependencyLibrarys.ToList().ForEach(depLib =>
                    {
                        if (depLib.GetService<LibraryReferenceService>().CanExecuteCommand("ExternalLibrary.SaveChanges", null))
                            dependentLibrariesForUserShow.Add(depLib);
                    });

                    // Stays null unless the checkbox dialog is shown. The dialog then fills it
                    // with one flag per entry of dependentLibrariesForUserShow, in the same order.
                    bool[] dependentIndexes = null;

                    // Required links that leave the library and don't end in another external
                    // library would break in the saved copy. The user sees them and must pick the
                    // save option, otherwise the method returns. Without an IUIService no dialog
                    // is shown and the save continues.
                    if (libraryErrorList.Count > 0)
                    {
                        var errText = string.Format(AlvaVio.Framework.Core.Properties.Resources.LibraryReferenceService_SaveLibraryChanges_Ask,
                                    ItemInstance.DisplayName, CollectionUtils.GetArrayString(libraryErrorList, 0, "\n"));
                        TimedTrace.WriteTimed(errText);

                        var uiService = ProjectInstance.GetService<IUIService>();
                        if (uiService != null &&
                            uiService.ShowDialog(errText,
                                new[]
                                {
                                    AlvaVio.Framework.Core.Properties.Resources
                                    .LibraryReferenceService_SaveLibraryChanges_Сохранить_библиотеку,
                                    AlvaVio.Framework.Core.Properties.Resources.LibraryReferenceService_SaveLibraryChanges_Не_сохранять
                                }, null, null, TextAlignment.Center) !=
                            AlvaVio.Framework.Core.Properties.Resources.LibraryReferenceService_SaveLibraryChanges_Сохранить_библиотеку)
                        {
                            return;
                        }
                    }

                    // Cancelling the checkbox dialog aborts the save. Without an IUIService the
                    // save goes on with dependentIndexes null, so no dependent library is saved.
                    if (dependentLibrariesForUserShow.Count > 0)
                    {
                        var uiService = ProjectInstance.GetService<IUIService>();
                        if (uiService != null &&
                            !uiService.ShowCheсkBoxDialog(dependentLibrariesForUserShow.Select(x => x.DisplayName).ToArray(),
                            AlvaVio.Framework.Core.Properties.Resources.Обнаружены_зависимые_библиотеки,
                            AlvaVio.Framework.Core.Properties.Resources.Сохранение_зависимых_библиотек,
                            ref dependentIndexes))
                        {
                            return;
                        }
                    }

                    globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_Создание_или_Сохранение_библиотеки);

                    // An existing library project is opened. Otherwise a new project of the
                    // configured library project type is created with the DisableMemoryService
                    // option. In both cases it is disposed when this block ends.
                    using (var library = libProjectExists
                        ? libraryStoreService.OpenProject()
                        : libraryStoreService.CreateProject(this.Config.LibraryProjectType,
                            new Hashtable {{"DisableMemoryService", true}}
                        ))
                    {
                        globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_запрос_всех_элементов_библиотеки);

                        var libraryVersionControlService = library.StoreInstance.GetService<DbStoreVersionControlService>();

                        // Equal ids mean this is the library the item was last synced with. A
                        // difference means either a freshly created project or another project at
                        // the same location.
                        var libraryProjectId = library.ProjectId;
                        var mainProjectLibId = this.ItemInstance.GetPropertyValue<string>(PropertyLibraryProjectId);
                        var isCorrectChange = libraryProjectId == mainProjectLibId;

                        // Only an existing project with a different id needs confirmation to
                        // overwrite it. For a new project the mismatch is expected and no question
                        // is asked.
                        if (!isCorrectChange && libProjectExists)
                        {
                            var uiService = ProjectInstance.GetService<IUIService>();
                            if (uiService != null)
                            {
                                var askedQuestion = string.Format(AlvaVio.Framework.Core.Properties.Resources.LibraryReferenceService_SaveLibraryChanges_OverwriteOther, this.ItemInstance.DisplayName);
                                if (uiService.ShowDialog(
                                    askedQuestion,
                                    new[]
                                    {
                                        AlvaVio.Framework.Core.Properties.Resources.
                                            LibraryReferenceService_SaveLibraryChanges_Сохранить_библиотеку,
                                        AlvaVio.Framework.Core.Properties.Resources.
                                            LibraryReferenceService_SaveLibraryChanges_Не_сохранять
                                    }, null, null, TextAlignment.Center) !=
                                    AlvaVio.Framework.Core.Properties.Resources.LibraryReferenceService_SaveLibraryChanges_Сохранить_библиотеку)
                                {
                                    return;
                                }
                            }
                        }

                        globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_Сохранение);

                        // Loads the whole library tree, so TryGetItemByIdFromCache finds any
                        // library item by id during mapping, and NavigateChilds reaches every item
                        // in the orphan scan.
                        library.RequestItems(new[] { library.RootItem }, ItemReaderRequestFollowLinks.AllChilds, true);

                        globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_Сохранение);
                        // The library's own folder of included libraries, found by the configured
                        // RefName. RefreshLibraries is run on it before copying, and items inside
                        // it are excluded from the orphan deletion below.
                        var libraryLibraries = library.RootItem.FindChildByRefName(Config.NestedLibrariesRefName);
                        if (libraryLibraries != null)
                        {
                            var includedLibraries = libraryLibraries.GetService<IIncludedLibrariesService>();
                            includedLibraries.RefreshLibraries();
                        }

                        var managementService = library.ManagementService;
                        var ungroupedParent = this.ItemInstance.UngroupedParent;

                        // The main-project transaction records the OriginId rewrites and the
                        // bookkeeping properties. Its name says whether changes are saved into the
                        // known library or a library is created or replaced.
                        using (Transaction transaction =
                            this.ProjectInstance.ActionManager.CreateTransaction(
                                (isCorrectChange ?
                                    "Сохранение изменений в библиотеке " :
                                    "Создание библиотеки ") + this.ItemInstance.DisplayName))
                        {
                            // For a different library every OriginId in the subtree is reset, so
                            // each item is matched afresh by RefName path or gets a new library
                            // item.
                            if (!isCorrectChange)
                            {
                                LoggingService.Log($"Отличие библиотеки {this.ItemInstance.DisplayName} при сохранении изменений (проект - {mainProjectLibId} библиотека - {libraryProjectId})");
                                this.ItemInstance.NavigateChilds(item => { item.ResetProperty(CommonProperties.OriginId); });
                            }

                            // The main project's last transaction info is used only in the name of
                            // the library-side transaction.
                            DbStoreVersionControlService.TransactionLiteInfo transLiteInfoLibraryProj = ProjectInstance.StoreInstance
                                .GetService<DbStoreVersionControlService>().GetLastTransInfo();

                            string visiLogTons = $"Обновление библиотеки из проекта {this.ItemInstance.ProjectInstance.Name} (Действие {transLiteInfoLibraryProj})";
                            // All edits to the library project go through this inner transaction
                            // and are committed together at its end.
                            using (Transaction transLibraryProj = library.ActionManager.CreateTransaction(visiLogTons))
                            {
                                //При создании библиотеки ставим origin элементов проекта
                                if (this.ItemInstance.FindPropertyValue(CommonProperties.OriginId) == null)
                                {
                                    // The library item itself points at the library root, so the
                                    // root gets an entry in originIdMap and isn't deleted as an
                                    // orphan.
                                    this.ItemInstance.SetProperty(CommonProperties.OriginId, library.RootItem.Id);
                                }

                                // Selected dependent libraries are saved first, each through its
                                // own service, before anything is written here. Each is then added
                                // to the nested libraries folder by DisplayName when no child with
                                // its RefName exists there yet.
                                if (dependentIndexes != null && libraryLibraries != null)
                                {
                                    var librariesToSave = dependentLibrariesForUserShow.Where((ItemInstance lib, int index) => dependentIndexes[index]).ToList();
                                    librariesToSave.ForEach(x =>
                                    {
                                        x.GetService<ILibraryReferenceService>().SaveLibraryChanges();
                                     });
                                    librariesToSave.ForEach(lib =>
                                    {
                                        if (libraryLibraries.FindChildByRefName(lib.RefName) == null)
                                            libraryLibraries.GetService<IIncludedLibrariesService>().InsertLibrary(lib.DisplayName, null);
                                    });
                                }

                                if (libraryLibraries != null)
                                {
                                    // Dependent libraries that were not offered in the dialog are
                                    // registered in the nested libraries folder without being
                                    // saved.
                                    dependencyLibrarys.Except(dependentLibrariesForUserShow).ToList().ForEach(lib =>
                                    {
                                        if (libraryLibraries.FindChildByRefName(lib.RefName) == null)
                                            libraryLibraries.GetService<IIncludedLibrariesService>().InsertLibrary(lib.DisplayName, null);
                                    });
                                }

                                // originIdMap maps a library item id to the project item it
                                // mirrors. itemsToDel holds library items with no project
                                // counterpart. newItemsId holds ids of project items whose library
                                // item was just created, so their property comparison can be
                                // skipped.
                                Dictionary<long, ItemInstance> originIdMap = new Dictionary<long, ItemInstance>();
                                Dictionary<long, ItemInstance> itemsToDel = new Dictionary<long, ItemInstance>();
                                var newItemsId = new HashSet<long>();

                                //Устанавливаем соответстиве между item проекта и библиотеки
                                this.ItemInstance.NavigateChilds(item =>
                                {
                                    // A missing OriginId is read as 0 and looked up like any other
                                    // id.
                                    var originId = (long?)item.FindPropertyValue(CommonProperties.OriginId) ?? 0;
                                    var libraryItem = library.TryGetItemByIdFromCache(originId);
                                    // A library item of another type is not accepted as a match,
                                    // with one exception: the library root, which has no parent,
                                    // is accepted whatever its type.
                                    if (libraryItem != null && libraryItem.Parent != null && libraryItem.ItemType != item.ItemType)
                                    {
                                        if (LoggingService.Enable)
                                        {
                                            LoggingService.Log("0Не корректный OriginId={0} у элемента {1} (другой тип в в библиотеке={2})", originId, item.FullNameWithIdType, libraryItem.FullNameWithIdType);
                                        }
                                        libraryItem = null;
                                    }
                                    // Without a usable OriginId, the library item at the same
                                    // RefName path is taken if it has the same type and isn't
                                    // claimed yet. Otherwise a new library item is created.
                                    // Example: if two project items resolve to the same RefName
                                    // match, the first claims it and the second gets a new library
                                    // item.
                                    if (libraryItem == null)
                                    {
                                        //пробуем найти соответствие по refname
                                        libraryItem = ItemInstance.FindSameChildByRefName(library.RootItem, item);
                                        if (libraryItem != null && item.ItemType == libraryItem.ItemType && !originIdMap.ContainsKey(libraryItem.Id))
                                        {
                                            if (LoggingService.Enable)
                                            {
                                                LoggingService.Log("Найдено соответствие библиотечного элемента {0} с элементом проекта {1}", libraryItem, item);
                                            }
                                        }
                                        else
                                        {
                                            libraryItem = managementService.CreateItem(item.ItemType);
                                            newItemsId.Add(item.Id);
                                        }

                                        item.SetProperty(CommonProperties.OriginId, libraryItem.Id);
                                        originIdMap.Add(libraryItem.Id, item);
                                    }
                                    else
                                    {
                                        // A valid OriginId shared by two project items means a
                                        // duplicate. The one with the smaller Id keeps the library
                                        // item, and the other gets a new library item and a new
                                        // OriginId. Example: items 12 and 30 both carry OriginId
                                        // 5. In either visiting order, 12 ends up mapped to 5 and
                                        // 30 to a new item.
                                        ItemInstance existsItem;
                                        if (!originIdMap.TryGetValue(originId, out existsItem))
                                        {
                                            originIdMap.Add(originId, item);
                                        }
                                        else
                                        {
                                            if (existsItem.Id > item.Id) //приоритет проектным элементам если несколько элементов у одного originid
                                            {
                                                originIdMap[originId] = item;

                                                if (LoggingService.Enable)
                                                {
                                                    LoggingService.Log("1Не корректный OriginId={0} у элемента {1} (корректный элемент={2})", originId, existsItem, item);
                                                }

                                                libraryItem = managementService.CreateItem(existsItem.ItemType);
                                                newItemsId.Add(existsItem.Id);

                                                existsItem.SetProperty(CommonProperties.OriginId, libraryItem.Id);
                                                originIdMap.Add(libraryItem.Id, existsItem);
                                            }
                                            else
                                            {
                                                if (LoggingService.Enable)
                                                {
                                                    LoggingService.Log("2Не корректный OriginId={0} у элемента {1} (корректный элемент={2})", originId, item, existsItem);
                                                }
                                                libraryItem = managementService.CreateItem(item.ItemType);
                                                newItemsId.Add(item.Id);

                                                item.SetProperty(CommonProperties.OriginId, libraryItem.Id);
                                                originIdMap.Add(libraryItem.Id, item);
                                            }
                                        }
                                    }
                                });

                                globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_коммит_операции);

                                //Удаляем все, что осталось после чистки
                                library.RootItem.NavigateChilds(libItem =>
                                {
                                    // The root and every library item mirrored by a project item
                                    // stay. Everything else outside the nested libraries folder is
                                    // listed for deletion; the actual deletion waits until links
                                    // are synced.
                                    if (library.RootItem == libItem || originIdMap.ContainsKey(libItem.Id))
                                        return;

                                    //Не удаляем библиотеки библиотек
                                    if (libraryLibraries != null && libraryLibraries.IsChild(libItem))
                                        return;

                                    if (LoggingService.Enable)
                                        LoggingService.Log(
                                            AlvaVio.Framework.Core.Properties.Resources.LibraryReferenceService_SaveLibraryChanges_Удаление_элемента_библиотеки__0_,
                                            libItem);

                                    itemsToDel.Add(libItem.Id, libItem);

                                });

                                //Меняем все свойства
                                foreach (var originPair in originIdMap)
                                {
                                    // The entry for the library item itself, which maps to the
                                    // library root, is skipped, so the root's properties are left
                                    // as they are.
                                    ItemInstance projItem = originPair.Value;
                                    if (projItem == ItemInstance)
                                        continue;

                                    ItemInstance libItem = library.TryGetItemByIdFromCache(originPair.Key);
                                    if (libItem == null)
                                        continue;
							
                                    HashSet<PropertyType> allProperties = new HashSet<PropertyType>(projItem.GetProperties().Select(prop => prop.PropertyType));
                                    bool isNewItem = newItemsId.Contains(projItem.Id);

                                    // For library items that already existed, serialized
                                    // properties the project item no longer has are cleared first,
                                    // so removed values don't survive the save.
                                    if (!isNewItem)
                                    {
                                        foreach (PropertyInstance prop in libItem.GetProperties().ToArray())
                                        {
                                            if (!prop.PropertyType.NonSerialized && !allProperties.Contains(prop.PropertyType))
                                                libItem.SetPropertyInternal(prop.PropertyType, null);
                                        }
                                    }

                                    //Ставим все свойства объекта проекта

                                    foreach (PropertyInstance prop in projItem.GetProperties())
                                    {
                                        // DenyCopy and NonSerialized properties are never copied
                                        // into the library.
                                        if (prop.PropertyType.DenyCopy || prop.PropertyType.NonSerialized)
                                            continue;

                                        //optimize
                                        if (!isNewItem)
                                        {
                                            PropertyInstance libProp = libItem.FindProperty(prop.PropertyType);
                                            if (libProp != null && Equals(libProp.Value, prop.Value))
                                                continue;
                                        }

                                        // Before SiblingIndex is written, LockSiblingIndexChanges
                                        // is called on the library item's parent, the same step
                                        // the refresh takes before writing indexes.
                                        if (prop.PropertyType == CommonProperties.SiblingIndex && libItem.Parent != null)
                                            libItem.Parent.ManagementService.LockSiblingIndexChanges();

                                        libItem.SetPropertyInternal(prop.PropertyType, prop.Value);
                                    }
                                }

                                //Синхронизируем отношения
                                foreach (var originPair in originIdMap)
                                {
                                    ItemInstance projItem = originPair.Value;
                                    ItemInstance libItem = library.TryGetItemByIdFromCache(originPair.Key);
                                    if (libItem == null)
                                        continue;

                                    //Удаляем отношения библиотеки, которых нет в проекте
                                    foreach (LinkInstance libLink in libItem.Links.ToArray())
                                    {
                                        var libOtherItem = libLink.GetOtherItem(libItem);
                                        ItemInstance projOtherItem;
                                        if (itemsToDel.TryGetValue(libOtherItem.Id, out projOtherItem) ||
                                            originIdMap.TryGetValue(libOtherItem.Id, out projOtherItem))
                                        {
                                            var projTargets = projItem.TryGetLinksCollection(libLink.LinkType,
                                                libLink.Source == libItem ? LinkDirection.Forward : LinkDirection.Backward);
                                            if (projTargets == null || !projTargets.Contains(projOtherItem))
                                                library.DeleteLink(libLink.LinkType, libLink.Source, libLink.Target);
                                        }
                                    }

                                    //Добавляем отношения проекта, которых нет в библиотеке
                                    foreach (LinkInstance projLink in projItem.Links.ToArray())
                                    {
                                        var projOtherItem = projLink.GetOtherItem(projItem);
                                        ItemInstance libOtherItem;
                                        if (!ItemInstance.IsChild(projOtherItem))
                                        {
                                            if (libraryLibraries == null || !ungroupedParent.IsChild(projOtherItem))
                                                continue;

                                            var parLib = FindRootChild(ungroupedParent, projOtherItem);
                                            if (parLib == null)
                                                continue;

                                            string libName = parLib.RefName;
                                            ItemInstance libLib =
                                                libraryLibraries.UngroupedChilds.FirstOrDefault(lib => lib.RefName == libName);
                                            if (libLib == null)
                                                continue;

                                            libOtherItem = parLib.FindSameChildByRefName(libLib, projOtherItem);
                                            if (libOtherItem == null)
                                            {
                                                // A link into another library whose target has no
                                                // counterpart in the nested copy is traced and
                                                // shown, then skipped; the save continues.
                                                TimedTrace.WriteTimedAndShow("Ошибка восстановления связи : {0}", projLink);
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            libOtherItem = library.TryGetItemByIdFromCache(projOtherItem.GetPropertyValue<long>(CommonProperties.OriginId));
                                        }

                                        if (libOtherItem == null)
                                            continue;

                                        // Direction is kept: a forward project link becomes
                                        // libItem to libOtherItem, a backward one becomes
                                        // libOtherItem to libItem.
                                        var dir = projLink.Source == projItem
                                            ? LinkDirection.Forward
                                            : LinkDirection.Backward;
                                        var libTargets = libItem.TryGetLinksCollection(projLink.LinkType, dir);
                                        if (libTargets == null || !libTargets.Contains(libOtherItem))
                                        {
                                            if (dir == LinkDirection.Forward)
                                                library.AddLink(projLink.LinkType, libItem, libOtherItem);
                                            else
                                                library.AddLink(projLink.LinkType, libOtherItem, libItem);
                                        }
                                    }
                                }

                                if (globalOperation != null)
                                {
                                    globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_коммит_операции);
                                }

                                // Orphans are deleted only after link sync. Items already disposed
                                // by an earlier deletion in this loop are skipped.
                                foreach (ItemInstance itemToDel in itemsToDel.Values)
                                {
                                    if (!itemToDel.Disposed)
                                        itemToDel.ManagementService.Delete(true, null);
                                }


                                // The nested libraries folder is moved to the last position among
                                // the root's children. Example: with 5 root children its
                                // SiblingIndex becomes 4.
                                if (libraryLibraries != null &&
                                    libraryLibraries.SiblingIndex != library.RootItem.Childs.Count - 1)
                                {
                                    LoggingService.Log("Correct libraryLibraries index {0} -> {1}", libraryLibraries.SiblingIndex, library.RootItem.Childs.Count-1);

                                    libraryLibraries.SiblingIndex = library.RootItem.Childs.Count - 1;
                                }




                                // The library transaction commits before its last transaction info
                                // is read, so the recorded TransId and CommitTime include this
                                // save.
                                transLibraryProj.Commit();
                                globalOperation.Tick();
                            }
                            var refrTransLiteInfo = libraryVersionControlService.GetLastTransInfo();
                            // A corrupted store throws before the bookkeeping below, so the item
                            // keeps its previous transaction info and HasChanged, and the outer
                            // transaction is not committed.
                            if (((DbStoreService)libraryStoreService).Corrupted)
                            {
                                throw new InvalidOperationException($"Ошибка при обновлении библиотеки {libraryStoreService.ProjectName}");
                            }

                            // Storing the library's own latest transaction, time and project id
                            // lets the next refresh or NeedRefresh compare against the state this
                            // save produced.
                            this.ItemInstance.SetProperty(PropertyLastTransId, refrTransLiteInfo.TransId);
                            this.ItemInstance.SetProperty(PropertyLastTransCommitTime, refrTransLiteInfo.CommitTime);
                            this.ItemInstance.SetProperty(PropertyLibraryProjectId, libraryProjectId);
                            this.ItemInstance.SetProperty(PropertyHasChanged, false);

                            transaction.Commit();
                        }
                        // The library project is saved to its store only after the main-project
                        // transaction has committed.
                        library.StoreProjectService.SaveProject();
                    }
                }
            }
        }
        /// <summary>
        /// Walks the subtree and checks each non-own link from the end matching the link type's
        /// required direction. A link leaving this library item is fine if it ends inside another
        /// included ExternalLibrary, which is then collected. Links into other included items or
        /// elsewhere are reported by display name.
        /// </summary>
        List<string> FindLibraryErrors(HashSet<ItemInstance> dependencyLibrarys)
        {
            List<string> res = new List<string>();

            ItemInstance librariesItem = ItemInstance.UngroupedParent;
            ItemInstance.NavigateChilds(item =>
            {
                foreach (LinkInstance link in item.LinksExceptOwn.ToArray())
                {
                    var linkDir = link.GetDirection(item);
                    if (link.LinkType.RequredDirection == linkDir)
                    {
                        var otherItem = link.GetOtherItem(item);
                        if (!ItemInstance.IsChild(otherItem))
                        {
                            //ищем среди библиотек
                            if (librariesItem.IsChild(otherItem))
                            {
                                var extLib = FindRootChild(librariesItem, otherItem);
                                // An end under the libraries parent but without a resolvable
                                // top-level library is skipped, neither collected nor reported.
                                if (extLib == null)
                                    continue;

                                if (extLib.ItemType.Is(CommonItems.ExternalLibrary))
                                {
                                    dependencyLibrarys.Add(extLib);
                                    continue;
                                }
                            }
                            res.Add(link.DisplayName);
                        }
                    }
                }
            }, true);

            return res;
        }


        private void NavigateChilds(ItemInstance item, Func<ItemInstance, bool> action)
        {
            if (!action(item))
                return;

            foreach (ItemInstance child in item.Childs.ToArray())
            {
                this.NavigateChilds(child, action);
            }
        }
        /// <summary>
        /// Climbs the parent chain from child until reaching the ancestor that sits directly under
        /// root. Example: for root R and path R, A, B, C, passing C returns A. Returns null when
        /// root is not on the chain, including when child is root itself.
        /// </summary>
        public ItemInstance FindRootChild(ItemInstance root, ItemInstance child)
        {
            while (child != null)
            {
                if (child.Parent == root)
                    return child;

                child = child.Parent;
            }

            return null;
        }



        /// <summary>
        /// Formats the stored TransId followed by the stored commit time in parentheses, e.g. "42
        /// (…)", from whatever values the last refresh or save recorded.
        /// </summary>
        public string LastRefreshVersion
        {
            get
            {
                var transId = ItemInstance.GetPropertyValue<long>(PropertyLastTransId);
                var transTime = ItemInstance.GetPropertyValue<DateTime>(PropertyLastTransCommitTime);
                return $"{transId} ({transTime})";
            }
        }

        /// <summary>
        /// False when the library is missing or has no project, or when its store is this project's
        /// own location or carries this project's name. False also when its last modify time is
        /// known and not later than the stored commit time. Otherwise true, with libVersion holding
        /// that time as text. A null modify time counts as needing a refresh and gives an empty
        /// libVersion.
        /// </summary>
        public bool NeedRefresh(out string libVersion)
        {
            libVersion = "";
            bool isSystem;
            using (var locationInfo = FindStoreService(out isSystem))
            {
                if (locationInfo == null || !locationInfo.StoreService.IsProjectExists)
                {
                    //сигнализируем, что библиотека исчезла.
                    return false;
                }

                if (locationInfo.StoreService.Location == this.ProjectInstance.StoreProjectService.Location)
                    return false; //На текущий проект не должна ссылаться библиотека.

                if (locationInfo.StoreService.ProjectName == ProjectInstance.Name)
                {
                    return false;
                }

                var lastRefreshTime = ItemInstance.GetPropertyValue<DateTime>(PropertyLastTransCommitTime);
                var libModificationDate = locationInfo.StoreService.GetLastModifyTime();
                if (libModificationDate != null && libModificationDate <= lastRefreshTime)
                {
                    return false;
                }

                libVersion = libModificationDate.ToString();
                return true;
            }
        }
        /// <summary>
        /// Pulls the library into the project. It checks the location, opens the library and loads
        /// both trees, and optionally refreshes nested libraries. Then, inside one transaction, it
        /// clears OriginIds on replacement, includes missing dependent libraries, maps items,
        /// deletes unmatched project items, creates project items for new library items, copies
        /// properties, syncs Own links then other links, and stores the bookkeeping. The finally
        /// block removes a temporary copy.
        /// </summary>
        private void RefreshLibraryInternal(bool throwexception, bool updateRecursive, ILongOperation parentLongOperation = null)
        {
            ProjectInstance library = null;
            StoreService filesStoreServiceCache = null;
            string tempDir = null;
            try
            {
                var uiService = this.ProjectInstance.GetService<IUIService>();
                // Without a passed operation the UI's current long operation is used, when there
                // is one.
                parentLongOperation = parentLongOperation ?? (uiService != null ? uiService.GetCurrentLongOperation() : null);

                // Plans fifteen progress steps for this refresh.
                using (var globalOperation = parentLongOperation.StartNestedOrStub(15))
                {
                    bool isSystem;
                    var locationInfo = FindStoreService(out isSystem);
                    globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_открытие_библиотеки);

                    if (locationInfo == null || !locationInfo.StoreService.IsProjectExists)
                    {
                        // The creation path passes false and returns silently, leaving the new
                        // item empty.
                        if (!throwexception)
                            return;

                        throw new InvalidOperationException("Не найдена библиотека : " + ItemInstance.DisplayName);
                    }

                    // A library that resolves to this project's own location is skipped without
                    // error.
                    if (locationInfo.StoreService.Location == ProjectInstance.StoreProjectService.Location)
                        return;

                    // Only projects whose type derives from BaseLibraryProject can be pulled in.
                    if (!locationInfo.StoreService.ProjectType.Is(CommonProjects.BaseLibraryProject))
                        throw new InvalidOperationException(
                            $"Найден проект '{locationInfo.StoreService.Location}' недопустимого типа '{locationInfo.StoreService.ProjectType.DisplayName}' (ожилается библиотека)");

                    globalOperation.Tick();

                    //Открываем проект

                    if (OpenedProjectsCache.EnableLibraryCache)
                    {
                        library = OpenedProjectsCache.Instance.OpenProject(locationInfo);
                    }
                    else
                    {
                        //присоединяем во временную папку
                        filesStoreServiceCache = locationInfo.StoreService;
                        tempDir = ApplicationHlp.GetASCIITempFileName();

                        filesStoreServiceCache.SaveProjectAs(tempDir, filesStoreServiceCache.ProjectName);
                        filesStoreServiceCache.ClearReadOnlyFlag();

                        library = filesStoreServiceCache.OpenProject();
                    }

                    // The opened library gets this project's custom libraries path, so library
                    // lookups it makes use the same path as this project.
                    library.StoreProjectService.CustomLibrariesPath = this.ProjectInstance.StoreProjectService.CustomLibrariesPath;

                    globalOperation.Tick(Resources.LongOperationMessage_Извлечение_инфо_последней_транзакции);
                    var libraryRefLibsProjectId = ItemInstance.GetPropertyValue<string>(PropertyLibraryProjectId);
                    bool incremental = library.ProjectId == libraryRefLibsProjectId; //id библиотеки не изменился, тогда инкрементальное обновление

                    var libraryVersionControlService = library.StoreInstance.GetService<DbStoreVersionControlService>();
                    // The opened library's last transaction info; its TransId and CommitTime are
                    // stored on the item once the refresh commits.
                    DbStoreVersionControlService.TransactionLiteInfo localTransInfo = libraryVersionControlService.GetLastTransInfoOnOpen();

                    long refrTransId = ItemInstance.GetPropertyValue<long>(PropertyLastTransId);
                    DateTime refrCommitTime = ItemInstance.GetPropertyValue<DateTime>(PropertyLastTransCommitTime);
                    if (incremental && (localTransInfo.TransId <= refrTransId || localTransInfo.CommitTime <= refrCommitTime))
                    {
                        TimedTrace.WriteTimed($"!!Обновление не требуется для {ItemInstance.DisplayName} (последнее действие {localTransInfo} <= текущее в проекте {refrTransId} ({refrCommitTime.ToLocalTime()}))");
                    }

                    globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_запрос_всех_элементов_проекта);
                    // Both whole trees are loaded up front, so the passes below can use
                    // TryGetItemByIdFromCache and full child navigation.
                    ProjectInstance.RequestAllItems();

                    globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_запрос_всех_элементов_библиотеки);
                    library.RequestAllItems();

                    ItemInstance libraryLibraries = library.RootItem.FindChildByRefName(Config.NestedLibrariesRefName);

                    // With recursion, each nested library entry of the opened library that reports
                    // NeedRefresh is refreshed through its own service, recursion included. The
                    // library's items are then requested again, so later steps see the updated
                    // nested content.
                    if (updateRecursive && libraryLibraries != null)
                    {
                        int estimateRecursiveCount = libraryLibraries.Childs?.Count ?? 0;
                        using (globalOperation.StartNestedLongOperation(estimateRecursiveCount, Resources.LongOperationMessage_Обновление_зависимых_библиотек))
                        {
                            foreach (var item in libraryLibraries.Childs)
                            {
                                LibraryReferenceService libRef = item.GetService<LibraryReferenceService>();
                                string version;
                                if (libRef != null && libRef.NeedRefresh(out version))
                                {
                                    libRef.RefreshLibrary(true);
                                    library
                                        .RequestItems(null, null, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        globalOperation.Tick();
                    }

                    //Корневой элемент рабочей области проекта
                    ProjectManagementService managementService = ProjectInstance.ManagementService;
                    var ungroupedParentItem = ItemInstance.UngroupedParent;
                    ItemInstance recordedActionContext = ItemInstance;
                    //в рамках одного элемента (для корректной работы отмены)
                    using (Transaction transaction =
                        this.ProjectInstance.ActionManager.CreateTransaction(
                            (incremental
                                 ? "Обновление библиотеки "
                                 : "Замена библиотеки ") + ItemInstance.DisplayName))
                    {
                        // On replacement every OriginId in the subtree is reset, so items are
                        // matched anew by RefName path and stale ids from the old library can't
                        // point at unrelated items.
                        if (!incremental)
                        {
                            LoggingService.Log($"Отличие библиотеки {this.ItemInstance.DisplayName} при обновлении (проект - {libraryRefLibsProjectId} библиотека - {library.ProjectId})");
                            this.ItemInstance.NavigateChilds(item =>
                            {
                                item.ResetProperty(CommonProperties.OriginId);
                            });
                        }

                        // Подключить все отсутствующие зависимые библиотеки
                        HashSet<string> disabledLibraries = new HashSet<string>();
                        if (libraryLibraries != null)
                        {
                            var depLibraries = libraryLibraries.GetUngrouppedChildElements(CommonItems.ExternalLibrary);
                            int estimateDepLibCount = depLibraries != null ? depLibraries.Count() : 0;

                            if (estimateDepLibCount > 0)
                            {
                                // Makes sure each dependent library of the opened library is
                                // included here. One named like the library itself is skipped. One
                                // already included under its RefName is only refreshed, when
                                // recursive and needed. Otherwise its store is located and, if an
                                // external item type exists for it, it is inserted; if not, it is
                                // recorded as disabled.
                                foreach (ItemInstance dependentLibrary in depLibraries)
                                {
                                    using (var subLongOp =
                                        globalOperation.StartNestedLongOperation(estimateDepLibCount,
                                            Resources
                                                .LongOperationMessage_Подключение_зависимых_библиотек))
                                    {
                                        if (dependentLibrary.RefName == library.Name)
                                            continue;

                                        ItemInstance originalRefLibraryItem =
                                            ungroupedParentItem.FindChildByRefName(dependentLibrary.RefName);
                                        if (originalRefLibraryItem != null)
                                        {
                                            if (updateRecursive)
                                            {
                                                var libService =
                                                    originalRefLibraryItem.GetService<LibraryReferenceService>();

                                                string version;
                                                if (libService.NeedRefresh(out version))
                                                {
                                                    libService.RefreshLibrary(true);
                                                }
                                                else
                                                    subLongOp.Tick();
                                            }
                                            continue;
                                        }

                                        try
                                        {
                                            dependentLibrary.EnsureLoaded();

                                            var loadedLibraryService =
                                                dependentLibrary.GetService<LibraryReferenceService>();
                                            if (loadedLibraryService == null)
                                                continue;

                                            bool depIsSystem;
                                            var locationInfo1 = loadedLibraryService.FindStoreService(out depIsSystem).StoreService;
                                            // A dependent library whose project doesn't exist
                                            // stops the whole refresh; the catch below adds the
                                            // dependent library's name to the message.
                                            if (!locationInfo1.IsProjectExists)
                                            {
                                                throw new InvalidOperationException(
                                                    $"Не найдена зависимая библиотека {dependentLibrary.RefName} при вставке {locationInfo.StoreService.ProjectName}");
                                            }

                                            ProjectInfo projectInfo = new ProjectInfo(locationInfo1.ProjectName,
                                                locationInfo1.Location, locationInfo1.ProjectType);

                                            var includeLibraries = ungroupedParentItem.GetService<IIncludedLibrariesService>();
                                            if (includeLibraries.GetExternalItemType(projectInfo) == null)
                                            {
                                                //Фикс: 11417 Неудается загрузить проект (Связано с неподключением библиотеки)
                                                disabledLibraries.Add(dependentLibrary.RefName);
                                                subLongOp.Tick();
                                                continue;
                                            }

                                            if (originalRefLibraryItem == null)
                                                includeLibraries
                                                    .InsertLibrary(projectInfo);

                                            subLongOp.Tick();
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new InvalidOperationException(
                                                "Ошибка обновления " + dependentLibrary.DisplayName + " : " +
                                                ex.Message, ex);
                                        }
                                    }
                                }
                            }
                            else globalOperation.Tick();
                        }
                        else
                        {
                            globalOperation.Tick();
                        }

                        // The library item's OriginId points at the library root. It is only set
                        // when missing, so an existing value survives.
                        if (ItemInstance.FindPropertyValue(CommonProperties.OriginId) == null)
                        {
                            ItemInstance.SetProperty(CommonProperties.OriginId, library.RootItem.Id);
                        }


                        // originIdMap maps a library item id to the project item mirroring it.
                        // itemsToDel holds project items without a library counterpart.
                        // foundErrors records whether a type mismatch had to be broken in the
                        // first pass.
                        Dictionary<long, ItemInstance> originIdMap = new Dictionary<long, ItemInstance>();
                        Dictionary<long, ItemInstance> itemsToDel = new Dictionary<long, ItemInstance>();
                        bool foundErrors = false;

                        // 1) Устанваливаем соответстиве между item проекта и библиотеки
                        ItemInstance.NavigateChilds(item =>
                        {
                            // First pass, types only. A mismatch against a non-root library item
                            // is resolved by a configured replacement key
                            // "ProjectType$LibraryType", which changes the project item's type.
                            // Otherwise the OriginId is dropped and foundErrors is set. Example:
                            // types A in the project and B in the library need "A$B" in
                            // AllowedTypeReplaces.
                            var originId = (long?)item.FindPropertyValue(CommonProperties.OriginId) ?? 0;
                            var libraryItem = library.TryGetItemByIdFromCache(originId);

                            if (libraryItem != null && libraryItem.ItemType != item.ItemType && libraryItem.Parent != null)
                            {
                                string typePairKey = item.ItemType.TypeName + "$" + libraryItem.ItemType.TypeName;
                                if (Config.AllowedTypeReplaces.Contains(typePairKey))
                                {
                                    item.ChangeItemType(libraryItem.ItemType);
                                }
                                else
                                {
                                    TimedTrace.WriteTimed($"!!!Разные типы элементов Проект-{item.FullNameWithIdType}, Библиотека-{libraryItem.FullNameWithIdType}");
                                    item.SetPropertyInternal(CommonProperties.OriginId, null, recordedActionContext: recordedActionContext);
                                    foundErrors = true;
                                }
                            }
                        });


                        globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_проход_по_дереву_элементов);
                        // Second pass, mapping. A stored OriginId that disagrees with the library
                        // item at the same RefName path is dropped, so the RefName match wins. Ids
                        // pointing into the nested libraries folder are dropped too. Unresolved
                        // items try a RefName match, and items still without a counterpart are
                        // listed for deletion.
                        ItemInstance.NavigateChilds(item =>
                        {
                            var originId = (long?)item.FindPropertyValue(CommonProperties.OriginId) ?? 0;
                            // An OriginId of 0 and the library item itself skip the RefName
                            // cross-check.
                            if (originId != 0 && item != ItemInstance)
                            {
                                var itemLibAnalog = ItemInstance.FindSameChildByRefName(library.RootItem, item);
                                if (itemLibAnalog != null)
                                {
                                    //в основном проекте ошибка, элемент библиотеки привязан к другому элементу проекта
                                    if ((foundErrors && (item.ItemType != itemLibAnalog.ItemType || itemLibAnalog.Id != originId))
                                        || itemLibAnalog.Id != originId)
                                    {
                                        TimedTrace.WriteTimed($"!!!Сброс элемента originId={originId} Проект-{item.FullNameWithIdType}, Библиотека-{itemLibAnalog.FullNameWithIdType}");
                                        item.SetPropertyInternal(CommonProperties.OriginId, null, recordedActionContext: recordedActionContext);
                                        originId = 0;
                                    }
                                }
                            }

                            var libraryItem = library.TryGetItemByIdFromCache(originId);
                            //В библиотеку вложена библиотека. Это ошибка
                            if (libraryItem != null)
                            {
                                if ((libraryLibraries?.IsChild(libraryItem) ?? false))
                                {
                                    TimedTrace.WriteTimed($"!!!Сброс элемента (InDepLibrary) originId={originId} Проект-{item.FullNameWithIdType}, Библиотека-{libraryItem.FullNameWithIdType}");
                                    item.SetPropertyInternal(CommonProperties.OriginId, null, recordedActionContext: recordedActionContext);
                                    originId = 0;
                                    libraryItem = null;
                                }
                            }

                            if (libraryItem == null)
                            {
                                libraryItem = TryToGetLibraryItemByRefName(library, item, originIdMap, ref originId, recordedActionContext);
                            }

                            // No library counterpart by id or RefName: the project item is removed
                            // further down.
                            if (libraryItem == null)
                            {
                                itemsToDel.Add(item.Id, item);
                                return;
                            }

                            //приоритет проектным элементам если несколько элементов у одного originid
                            ItemInstance existsItem;
                            // Two project items claiming the same library item: the one with the
                            // smaller Id stays in originIdMap, and the other is listed for
                            // deletion. Example: with items 12 and 30, item 30 is deleted in
                            // either visiting order.
                            if (!originIdMap.TryGetValue(originId, out existsItem))
                            {
                                originIdMap.Add(originId, item);
                            }
                            else
                            {
                                if (existsItem.Id > item.Id)
                                {
                                    originIdMap[originId] = item;

                                    if (LoggingService.Enable)
                                    {
                                        LoggingService.Log("1Не корректный OriginId={0} у элемента {1} (корректный элемент={2})", originId, existsItem, item);
                                    }

                                    item.SetPropertyInternal(CommonProperties.OriginId, null, recordedActionContext: recordedActionContext);
                                    itemsToDel.Add(existsItem.Id, existsItem);
                                }
                                else
                                {
                                    if (LoggingService.Enable)
                                    {
                                        LoggingService.Log("2Не корректный OriginId={0} у элемента {1} (корректный элемент={2})", originId, item, existsItem);
                                    }

                                    item.SetPropertyInternal(CommonProperties.OriginId, null, recordedActionContext: recordedActionContext);
                                    itemsToDel.Add(item.Id, item);
                                }
                            }

                        });
                        globalOperation.Tick();

                        // 2) Удаляем все, что осталось после чистки
                        var itemsToDelList = new List<ItemInstance>();
                        var linksToDel = new List<Tuple<ItemInstance, ItemInstance>>();
                        var moveItemsToNewId = new List<Tuple<ItemInstance, long>>();

                        ItemInstance.NavigateChildsWithCondition(item =>
                        {
                            if (!itemsToDel.ContainsKey(item.Id))
                                return true;


                            // Without type errors, matched children of a doomed item are kept.
                            // Each is recorded for a move to its library parent's id and gets its
                            // Own link removed below. Descendants of such a child that are listed
                            // for deletion are added one by one, and the doomed item itself
                            // follows.
                            if (!foundErrors)
                            {
                                //Проверка на отложенное восстановление
                                item.NavigateChildsWithCondition(child =>
                                {
                                    if (!itemsToDel.ContainsKey(child.Id))
                                    {
                                        var originIdChild =
                                            (long?)child.FindPropertyValue(CommonProperties.OriginId) ?? 0;
                                        var libraryItem = library.TryGetItemByIdFromCache(originIdChild);
                                        if (libraryItem != null && libraryItem.Parent != null)
                                        {
                                            TimedTrace.WriteTimed("Move library item " + child.FullNameWithId +
                                                                  " to " + libraryItem.Parent.FullNameWithId);
                                            moveItemsToNewId.Add(
                                                Tuple.Create(child,
                                                    libraryItem.Parent
                                                        .Id));
                                        }
                                        else
                                        {
                                            TimedTrace.WriteTimed(
                                                "!!!Failed move library item " + child.FullNameWithId);
                                        }

                                        child.NavigateChildsWithCondition(movedChild =>
                                        {
                                            if (itemsToDel.ContainsKey(movedChild.Id))
                                            {
                                                itemsToDelList.Add(movedChild);
                                                return false;
                                            }

                                            return true;
                                        });

                                        return false;
                                    }
                                    return true;
                                });
                            }
                            itemsToDelList.Add(item);
                            return false;
                        });
                        foreach (Tuple<ItemInstance, ItemInstance> linkInfo in linksToDel)
                        {
                            ProjectInstance.DeleteLink(CommonLinks.Own, linkInfo.Item1.Parent, linkInfo.Item1, false);
                        }

                        // The Own links of children to be kept are removed before their old
                        // parents are deleted; the Own-link sync later adds the links the library
                        // has.
                        foreach (var item in moveItemsToNewId)
                        {
                            ProjectInstance.DeleteLink(CommonLinks.Own, item.Item1.Parent, item.Item1, false);
                        }

                        // Disposed items, already removed by an earlier deletion in this loop, are
                        // skipped.
                        foreach (ItemInstance itemToDel in itemsToDelList)
                        {
                            if (!itemToDel.Disposed)
                                itemToDel.ManagementService.Delete(true, recordedActionContext);
                        }

                        globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_проход_по_дереву_элементов);
                        // Map entries whose project item was disposed by the deletions are
                        // removed, so the property and link passes don't touch them.
                        var nullItems = originIdMap
                            .Where(pair => pair.Value.Disposed)
                            .ToArray();
                        if (nullItems.Length > 0)
                        {
                            if (LoggingService.Enable)
                                LoggingService.Log("!!Удаленные элементы из originIdMap : {0}", CollectionUtils.GetArrayString(nullItems));

                            foreach (var item in nullItems)
                            {
                                originIdMap.Remove(item.Key);
                            }
                        }

                        //Новый проект
                        var newItemsId = new HashSet<long>();

                        globalOperation.Tick();
                        // Fourth pass, creation. Every library item outside the nested libraries
                        // folder that no project item mirrors gets a new project item of the same
                        // type, with OriginId pointing back and its id in newItemsId. Its place in
                        // the tree comes from the Own-link sync.
                        library.RootItem.NavigateChilds(libItem =>
                        {
                            //Пропускаем уже созданные элементы
                            if (library.RootItem == libItem || originIdMap.ContainsKey(libItem.Id))
                                return;

                            //Не вставляем библиотеки библиотек
                            if (libraryLibraries != null && libraryLibraries.IsChild(libItem))
                                return;

                            var projItem =
                                managementService.CreateItem(libItem.ItemType, false);

                            projItem.SetPropertyInternal(CommonProperties.OriginId, libItem.Id, recordedActionContext: recordedActionContext);
                            originIdMap.Add(libItem.Id, projItem);
                            newItemsId.Add(projItem.Id);
                            if (LoggingService.Enable)
                                LoggingService.Log(
                                    "Вставка элемента библиотеки {0} -> ProjectItem Id={1}",
                                    libItem.FullNameWithIdType,
                                    projItem.Id);
                        });

                        //Меняем все свойства
                        globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_изменение_свойств);
                        // Parents of items whose SiblingIndex differs from the library's get
                        // LockSiblingIndexChanges before any property is written.
                        foreach (var originPair in originIdMap)
                        {
                            var projItem = originPair.Value;
                            if (projItem == ItemInstance)
                                continue;

                            var libraryItem = library.TryGetItemByIdFromCache(originPair.Key);
                            if (projItem.Parent != null && libraryItem != null)
                            {
                                object siblingIndexInProject = projItem.FindPropertyValue(CommonProperties.SiblingIndex);
                                object siblingIndexInLibrary = libraryItem.FindPropertyValue(CommonProperties.SiblingIndex);
                                if (!Equals(siblingIndexInProject, siblingIndexInLibrary))
                                {
                                    projItem.Parent.ManagementService.LockSiblingIndexChanges();
                                }
                            }
                        }


                        // Mirror of the save step. For existing items, properties the library item
                        // lacks are cleared, except OriginId, which holds the mapping, and
                        // NonSerialized ones. Then the library's values are copied, skipping
                        // DenyCopy and NonSerialized types, and skipping equal values on existing
                        // items.
                        foreach (var originPair in originIdMap)
                        {
                            var projItem = originPair.Value;
                            if (projItem != ItemInstance)
                            {
                                var libraryItem = library.TryGetItemByIdFromCache(originPair.Key);
                                HashSet<PropertyType> allProperties = new HashSet<PropertyType>(libraryItem.GetProperties().Select(prop => prop.PropertyType));
                                bool isNewItem = newItemsId.Contains(projItem.Id);

                                if (!isNewItem)
                                {
                                    foreach (PropertyInstance prop in projItem.GetProperties().ToArray())
                                    {
                                        if (prop.PropertyType != CommonProperties.OriginId && !prop.PropertyType.NonSerialized && !allProperties.Contains(prop.PropertyType))
                                            projItem.SetPropertyInternal(prop.PropertyType, null, recordedActionContext: recordedActionContext);
                                    }
                                }

                                //Ставим все свойства объекта проекта
                                foreach (PropertyInstance prop in libraryItem.GetProperties())
                                {
                                    if (prop.PropertyType.DenyCopy || prop.PropertyType.NonSerialized)
                                        continue;

                                    //optimize
                                    if (!isNewItem)
                                    {
                                        PropertyInstance projProp = projItem.FindProperty(prop.PropertyType, false);
                                        if (projProp != null && Equals(projProp.Value, prop.Value))
                                            continue;
                                    }

                                    projItem.SetPropertyInternal(prop.PropertyType, prop.Value, recordedActionContext: recordedActionContext);
                                }
                            }
                        }

                        if (globalOperation != null)
                        {
                            globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_синхронизация_отношений);
                        }

                        // The mapped project items are passed to every link add and delete as the
                        // recorded action context items.
                        var contextItems = new HashSet<ItemInstance>(originIdMap.Values);

                        // Pairs each project item with its library item. Sorting by the library
                        // item's Depth puts shallower items first, e.g. depth 1 before depth 2, so
                        // parents are placed before their children.
                        var recs = originIdMap.Select(pair => Tuple.Create(pair.Value, library.TryGetItemByIdFromCache(pair.Key))).ToList();
                        //Сначала устанавливаем все иерархические отношения
                        recs.Sort((rec1, rec2) => rec1.Item2.Depth - rec2.Item2.Depth);

                        // Own links are synced over all pairs first, then every other link type.
                        // Finding targets in other libraries by RefName path needs the hierarchy
                        // already in place.
                        RefreshLibrarySyncLinks(libraryLibraries, ungroupedParentItem, library, recs, itemsToDel,
                            link => link.LinkType == CommonLinks.Own, recordedActionContext, contextItems, disabledLibraries, originIdMap);
                        RefreshLibrarySyncLinks(libraryLibraries, ungroupedParentItem, library, recs, itemsToDel,
                            link => link.LinkType != CommonLinks.Own, recordedActionContext, contextItems, disabledLibraries, originIdMap);

                        //RESTORE LINKS!!!
                        this.ItemInstance.NavigateChilds(item =>
                        {
                            // Runs after all links are in place, so each item's RestoreLinks
                            // handling sees the final relations.
                            item.OnLoaded(NotifyLoadItemReason.RestoreLinks);
                        });

                        // The stored transaction id and time become the baseline for the next
                        // incremental check. The project id decides incremental update versus
                        // replacement, and the localized name feeds LibraryDisplayName. HasChanged
                        // is reset and the image cache updated before the commit.
                        this.ItemInstance.SetProperty(PropertyLastTransId, localTransInfo.TransId);
                        this.ItemInstance.SetProperty(PropertyLastTransCommitTime, localTransInfo.CommitTime);
                        this.ItemInstance.SetProperty(PropertyLibraryProjectId, library.ProjectId);
                        this.ItemInstance.SetProperty(PropertyLibraryDisplayName, library.LocalizedName);
                        this.ItemInstance.ResetProperty(PropertyHasChanged);
                        AlvaVio.Framework.DbStore.Services.Item.Library.IncludedLibrariesService.UpdateImageCache(this.ItemInstance);

                        globalOperation.Tick(AlvaVio.Framework.Core.Properties.Resources.LongOperation_TickText_коммит_операции);

                        transaction.Commit();
                    }
                }
            }
            finally
            {
                // Cleanup applies only to the temporary-copy path; a library taken from
                // OpenedProjectsCache stays open.
                if (filesStoreServiceCache != null)
                {
                    if (library != null)
                        library.Dispose();
                    filesStoreServiceCache.DeleteProject();
                    global::System.IO.Directory.Delete(tempDir, true);
                    filesStoreServiceCache.StoreInstance.Dispose();
                }
            }

            // Reached only when the try block finishes without returning or throwing. Every
            // initialized item in the whole project then gets OnPropertyChanged.
            foreach (ItemInstance item in base.ProjectInstance.RootItem.GetAllChilds())
            {
                if (item.Inited)
                {
                    item.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Fallback match by RefName path. The library item found there is taken only if no project
        /// item has claimed it yet and its type is equal or an allowed replacement; an allowed
        /// replacement changes the project item's type. On success OriginId is written and originId
        /// updated through ref. A type mismatch is traced and returns null.
        /// </summary>
        private ItemInstance TryToGetLibraryItemByRefName(ProjectInstance library, ItemInstance item,
            Dictionary<long, ItemInstance> originIdMap, ref long originId,
            ItemInstance recordedActionContext = null)
        {
            ItemInstance libraryItem = null;
            //Поищем по refname
            var itemWithSameRefName = ItemInstance.FindSameChildByRefName(library.RootItem, item);
            if (itemWithSameRefName != null && !originIdMap.ContainsKey(itemWithSameRefName.Id))
            {
                string typePairKey = item.ItemType.TypeName + "$" + itemWithSameRefName.ItemType.TypeName;
                if (item.ItemType == itemWithSameRefName.ItemType || Config.AllowedTypeReplaces.Contains(typePairKey))
                {
                    libraryItem = itemWithSameRefName;
                    if (LoggingService.Enable)
                    {
                        LoggingService.Log(
                            "Обновление библиотеки: Найдено соответствие библиотечного элемента {0} с элементом проекта {1}",
                            libraryItem.FullNameWithIdType, item.FullNameWithIdType);
                    }

                    if (item.ItemType != itemWithSameRefName.ItemType)
                    {
                        item.ChangeItemType(itemWithSameRefName.ItemType);
                    }

                    originId = libraryItem.Id;
                    item.SetPropertyInternal(CommonProperties.OriginId, originId, recordedActionContext: recordedActionContext);
                }
                else
                {
                    TimedTrace.WriteTimed($"!!!Разные типы элементов2 Проект-{item.FullNameWithIdType}, Библиотека-{itemWithSameRefName.FullNameWithIdType}");
                }
            }
            return libraryItem;
        }


        /// <summary>
        /// Makes a project item's links agree with its library item's links, for the links selected
        /// by linkCondition. The first loop removes project links the library doesn't have. The
        /// second loop adds library links the project lacks, translating other ends through
        /// originIdMap or through the included library with the same RefName.
        /// </summary>
        void RefreshLibrarySyncLinks(ItemInstance libraryLibraries, ItemInstance librariesItem, ProjectInstance library,
            IList<Tuple<ItemInstance, ItemInstance>> recs, Dictionary<long, ItemInstance> itemsToDel,
            Func<LinkInstance, bool> linkCondition, ItemInstance recordedActionContext, ISet<ItemInstance> contextItems, HashSet<string> disabledLibs,
            Dictionary<long, ItemInstance> originIdMap)
        {
            //Отдельно синхронизируем все ссылки на объекты вне без вложенных элементов библиотек (свойства, own)
            //отдельно потому что нужно синхронизировать все ссылки, чтобы правильно отыскать всех потомков
            //для ссылок на другие библиотеки
            foreach (Tuple<ItemInstance, ItemInstance> rec in recs)
            {
                var refItem = rec.Item1;
                var libRefItem = rec.Item2;

                var refLinks = refItem.Links.Where(linkCondition).ToArray();

                foreach (var link in refLinks)
                {
                    var dir = link.Source == refItem
                        ? LinkDirection.Forward
                        : LinkDirection.Backward;

                    var otherItem = link.GetOtherItem(refItem);

                    // Links to the libraries container itself or to project items being deleted
                    // are left untouched.
                    if (otherItem != librariesItem && !itemsToDel.ContainsKey(otherItem.Id))
                    {
                        // Other end outside this library item but inside another included library:
                        // its counterpart is looked up in the nested libraries folder of the
                        // opened library. The link is deleted when no counterpart exists or the
                        // library item lacks the link to it. The Contains check skips links
                        // already removed earlier in the loop.
                        if (!ItemInstance.IsChild(otherItem))
                        {
                            if (librariesItem.IsChild(otherItem) && libraryLibraries != null)
                            {
                                var parLibOtherItem = librariesItem.GetImmediateChild(otherItem);

                                //Поищем отношения в основной библиотеке
                                var originalLibLinkTarget =
                                    libraryLibraries.UngroupedChilds.FirstOrDefault(
                                        lib => lib.RefName == parLibOtherItem.RefName);
                                if (originalLibLinkTarget != null)
                                {
                                    var origLetLinkTarget = parLibOtherItem.FindSameChildByRefName(
                                        originalLibLinkTarget, otherItem);

                                    //Удаляем ссылку, если указывает на неизвестный объект библиотеки
                                    if (origLetLinkTarget == null)
                                    {
                                        if (link.Source.GetLinksCollection(link.LinkType, LinkDirection.Forward).Contains(link.Target))
                                        {
                                            ProjectInstance.DeleteLink(link.LinkType, link.Source,
                                            link.Target, true, true,
                                            recordedActionContext, contextItems);
                                        }
                                    }
                                    else
                                    {
                                        var relTarg = libRefItem.TryGetLinksCollection
                                            (link.LinkType, dir);
                                        //Удаляем ссылку, если указывает не на тот элемент, куда нужно
                                        if ((relTarg == null || !relTarg.Contains(origLetLinkTarget)) &&
                                            link.Source.GetLinksCollection(link.LinkType, LinkDirection.Forward).Contains(link.Target))
                                        {
                                            ProjectInstance.DeleteLink(link.LinkType, link.Source,
                                            link.Target, true, true,
                                            recordedActionContext, contextItems);
                                        }
                                    }
                                }
                            }
                        }
                        else //Отыскиваем связанные элементы всех во всех библиотеках
                        {
                            // Other end inside this library item: its library counterpart is found
                            // by OriginId, then by RefName path. Without one, the error is shown
                            // and the link left as it is.
                            long otherOriginId =
                                (long?)otherItem.FindPropertyValue(CommonProperties.OriginId) ?? 0;

                            ItemInstance libOtherItem = library.TryGetItemByIdFromCache(otherOriginId);
                            if (libOtherItem == null)
                            {
                                libOtherItem =
                                    ItemInstance.FindSameChildByRefName(library.RootItem, otherItem);
                            }

                            if (libOtherItem == null)
                            {
                                TimedTrace.WriteTimedAndShow(
                                    "Ошибка обновления библиотеки Код=1 (libOtherItem == null) libOtherItemId={0}, otherItem={1}, link={2}",
                                    otherOriginId, otherItem, link);
                                continue;
                            }

                            var targ = libRefItem.TryGetLinksCollection
                                (link.LinkType, dir);

                            //Освобождаем ссылки, если указывают не на тот элемент, куда нужно
                            if (targ == null || !targ.Contains(libOtherItem))
                            {
                                ProjectInstance.DeleteLink(link.LinkType, link.Source,
                                    link.Target, true, true, recordedActionContext,
                                    contextItems);


                                //Все отношения данного элемента переедут в тот элемент, с которым связанны разсматриваемый объект
                                foreach (ItemInstance moveFromItem in libRefItem
                                    .FollowLink(link.LinkType, dir).ToArray())
                                {

                                    if (libraryLibraries == moveFromItem)
                                        continue;

                                    ItemInstance moveToItem;
                                    if (libraryLibraries != null &&
                                        libraryLibraries.IsChild(moveFromItem))
                                    {
                                        //Попали на элемент, в что в виде библиотеки входит в текущую,  
                                        //все связи текущего элемента отдаем верхней библиотеке, если таковая найдена
                                        //С элементом, который вложен в текущую библиотеку.
                                        var parLib = FindRootChild(libraryLibraries, moveFromItem);
                                        if (parLib == null)
                                            continue;

                                        string libName = parLib.RefName;
                                        ItemInstance libLib =
                                            librariesItem.UngroupedChilds.FirstOrDefault(
                                                lib => lib.RefName == libName);
                                        // A nested library with no included counterpart of the
                                        // same RefName stops the refresh here; the second loop
                                        // instead skips libraries listed as disabled.
                                        if (libLib == null)
                                        {
                                            throw new InvalidOperationException(
                                                $"Ошибка поиска библиотеки : {libName}");
                                        }

                                        moveToItem = parLib.FindSameChildByRefName(libLib, moveFromItem);
                                        if (moveToItem == null)
                                            throw new InvalidOperationException(
                                                "Ошибка поиска элемента в общей библиотеке : " + moveFromItem);
                                    }
                                    else
                                    {
                                        // The indexer throws KeyNotFoundException when the library
                                        // item has no mapped project item.
                                        moveToItem = originIdMap[moveFromItem.Id];
                                    }


                                    var targ1 =
                                        refItem.TryGetLinksCollection(
                                            link.LinkType, dir);
                                    if (targ1 == null || !targ1.Contains(moveToItem))
                                    {
                                        //Привязываем на текущий элемент
                                        if (dir == LinkDirection.Forward)
                                        {
                                            // For Own links LockSiblingIndexChanges is called on
                                            // the source-side item before the link is added.
                                            if (link.LinkType == CommonLinks.Own) refItem.ManagementService.LockSiblingIndexChanges();
                                            ProjectInstance.AddLink(link.LinkType, refItem,
                                                moveToItem, true, recordedActionContext: recordedActionContext, recordedActionContextItems: contextItems);
                                        }
                                        else
                                        {
                                            if (link.LinkType == CommonLinks.Own) moveToItem.ManagementService.LockSiblingIndexChanges();
                                            ProjectInstance.AddLink(link.LinkType, moveToItem,
                                                refItem, true, recordedActionContext: recordedActionContext, recordedActionContextItems: contextItems);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Синхронизируем ссылки на библиотеки
            foreach (var rec in recs)
            {
                // Second loop, driven by the library side. Each library link's other end is
                // translated to a project item. Ends inside nested libraries go through the
                // included library with the same RefName: disabled libraries are skipped, others
                // missing throw, and targets without a RefName match are skipped. Other ends go
                // through originIdMap. The link is then added in the same direction if the project
                // lacks it.
                var refItem = rec.Item1;
                var libRefItem = rec.Item2;
                var refLinks = libRefItem.Links.Where(linkCondition).ToArray();

                foreach (var link in refLinks)
                {
                    var otherItem = link.GetOtherItem(libRefItem);

                    if (libraryLibraries != otherItem)
                    {
                        ItemInstance otherLibProjectItem;
                        //Элемент импортирован из другой библиотеки  
                        if (libraryLibraries != null && libraryLibraries.IsChild(otherItem))
                        {
                            var parLib = FindRootChild(libraryLibraries, otherItem);
                            if (parLib == null)
                                continue;

                            string libName = parLib.RefName;
                            ItemInstance libLib =
                                librariesItem.UngroupedChilds.FirstOrDefault(lib => lib.RefName == libName);
                            //Пропускаем библиотеки, которые не пересоздались из-за ошибок
                            if (libLib == null)
                            {
                                if (disabledLibs.Contains(libName))
                                    continue;

                                throw new InvalidOperationException(
                                    "Ошибка поиска библиотеки : " + libName);
                            }

                            otherLibProjectItem = parLib.FindSameChildByRefName(libLib, otherItem);
                            if (otherLibProjectItem == null)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            otherLibProjectItem = originIdMap[otherItem.Id];
                        }

                        var dir = link.Source == libRefItem
                            ? LinkDirection.Forward
                            : LinkDirection.Backward;

                        //Устанавливаем отношение на библиотеку, если его нет.
                        var targ = refItem.TryGetLinksCollection
                            (link.LinkType, dir);
                        if (targ == null || !targ.Contains(otherLibProjectItem))
                        {
                            if (dir == LinkDirection.Forward)
                            {
                                if (link.LinkType == CommonLinks.Own) refItem.ManagementService.LockSiblingIndexChanges();
                                ProjectInstance.AddLink(link.LinkType, refItem,
                                    otherLibProjectItem, true, recordedActionContext: recordedActionContext, recordedActionContextItems: contextItems);
                            }
                            else
                            {
                                if (link.LinkType == CommonLinks.Own) otherLibProjectItem.ManagementService.LockSiblingIndexChanges();
                                ProjectInstance.AddLink(link.LinkType, otherLibProjectItem,
                                    refItem, true, recordedActionContext: recordedActionContext, recordedActionContextItems: contextItems);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// True only when a library project type is configured and its ProjectManagementService
        /// config lists the feature among SupportedFeatures. A missing type, a missing config or a
        /// null feature list gives false.
        /// </summary>
        public bool HasFeauture(string feauture)
        {
            if (Config.LibraryProjectType != null)
            {
                var projMngConfig =
                    Config.LibraryProjectType.GetServiceConfig<ProjectManagementServiceConfig>(
                        typeof(ProjectManagementService));
                if (projMngConfig != null &&
                    projMngConfig.SupportedFeatures != null &&
                    projMngConfig.SupportedFeatures.Contains(feauture))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
