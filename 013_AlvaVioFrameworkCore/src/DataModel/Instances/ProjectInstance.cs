/*
 * Holds one open project: a cache of item instances keyed by id, the project-level events, and the
 * operations that add, remove and link items while keeping both ends of a link and the listeners
 * in step. Items enter the cache either through AddItem or as uninitialised placeholders created
 * by ItemById and ItemsById. Those placeholders are then filled through the attached store's
 * service, and any that stay uninitialised are dropped. RequestItems returns false without
 * contacting anything while no StoreInstance is attached, so lookups of uncached ids then fail or
 * come back empty. The internal CurrentItemNotification is shared state: while it is set, removing
 * an item in its recorded scope, or changing a link whose two ends both are, throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Library.Linq;
using AlvaVio.Framework.Core.Services.Store;
using System.Threading.Tasks;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library.LanguageService;
using AlvaVio.Framework.Core.Services.Project;

using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;

using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.DataModel.Instances.Events;

namespace AlvaVio.Framework.Core.DataModel.Instances {
  /// <summary>
  /// Project instance
  /// </summary>
  public class ProjectInstance : InstanceBase {

    /// <summary>
    /// Cache items
    /// </summary>
    private readonly Dictionary<long, ItemInstance> _items = new Dictionary<long, ItemInstance>();

    /// <summary>
    /// Root instance
    /// </summary>
    private ItemInstance _rootItem;

    /// <summary>
    /// Project name
    /// </summary>
    private string _name;

    /// <summary>
    /// Store instance
    /// </summary>
    private StoreInstance _storeInstance;

    /// <summary>
    /// Action manager
    /// </summary>
    private ActionManager _actionManager;

    /// <summary>
    /// Режим работы проекта
    /// </summary>
    private ProjectModes _projectMode;
    /// <summary>
    /// Ид проекта
    /// </summary>
    private string _projectId;

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="ProjectInstance"/>.
    /// </summary>
    public ProjectInstance() {
      // Nodes gets this project as its owner at construction, so it exists before any service or
      // store is attached.
      Nodes = new NodesHolder(this);
    }

    /// <summary>
    /// After the base loads this instance's services, the container's parent is set to the
    /// system-wide services container.
    /// </summary>
    public override void LoadServices() {
      base.LoadServices();
      _services.ParentServices = SystemServices.Instance;
    }

    /// <summary>
    /// Set while an item notification is being handled. RemoveItem, CanChangeLink and DeleteLink
    /// read it to refuse changes to items that the notification's recorded action covers; while it
    /// is null those checks pass.
    /// </summary>
    internal NotifyItemEventEventArgs CurrentItemNotification;

    /// <summary>
    /// Handler list for ProjectEvent, created on the first subscription. Until then raising is
    /// skipped and unsubscribing does nothing; the other three events follow the same pattern.
    /// </summary>
    private FastSmartWeakEvent<NotifyProjectEventHandler> _projectEvent;
    /// <summary>
    /// Subscribe delegate for notification about project state. Operation notification.
    /// </summary>
    public event NotifyProjectEventHandler ProjectEvent {
      add {
        if (_projectEvent == null) {
          _projectEvent = new FastSmartWeakEvent<NotifyProjectEventHandler>();
        }
        _projectEvent.Add(value);
      }
      remove {
        if (_projectEvent != null) {
          _projectEvent.Remove(value);
        }
      }
    }

    private FastSmartWeakEvent<NotifyProjectChangeEventHandler> _projectChanged;
    /// <summary>
    /// Project content notification
    /// </summary>
    public event NotifyProjectChangeEventHandler ProjectChanged {
      add {
        if (_projectChanged == null) {
          _projectChanged = new FastSmartWeakEvent<NotifyProjectChangeEventHandler>();
        }
        _projectChanged.Add(value);
      }
      remove {
        if (_projectChanged != null) {
          _projectChanged.Remove(value);
        }
      }
    }

    private FastSmartWeakEvent<NotifyProjectCorruptedEventHandler> _projectCorruptedException;
    /// <summary>
    /// Уведомление об ошибки контейнера
    /// </summary>
    public event NotifyProjectCorruptedEventHandler ProjectCorruptedException {
      add {
        if (_projectCorruptedException == null) {
          _projectCorruptedException = new FastSmartWeakEvent<NotifyProjectCorruptedEventHandler>();
        }
        _projectCorruptedException.Add(value);
      }
      remove {
        if (_projectCorruptedException != null) {
          _projectCorruptedException.Remove(value);
        }
      }
    }

    private FastSmartWeakEvent<NotifyProjectCheckingEventHandler> _projectChecking;
    /// <summary>
    /// Уведомление об ошибке проверки проекта
    /// </summary>
    public event NotifyProjectCheckingEventHandler ProjectChecking {
      add {
        if (_projectChecking == null) {
          _projectChecking = new FastSmartWeakEvent<NotifyProjectCheckingEventHandler>();
        }
        _projectChecking.Add(value);
      }
      remove {
        if (_projectChecking != null) {
          _projectChecking.Remove(value);
        }
      }
    }


    /// <summary>
    /// Raises ProjectChecking only once someone has subscribed, since the handler list exists only
    /// after the first add.
    /// </summary>
    internal void InvokeProjectChecking(NotifyProjectCheckingEventArgs e) {
      if (_projectChecking != null) {
        _projectChecking.Raise(this, e);
      }
    }

    /// <summary>
    /// Вызов уведомление об ошибке загрузки проекта
    /// </summary>
    /// <param name="e"></param>
    public void InvokeProjectCorruptedException(NotifyProjectCorruptedEventArgs e) {
      if (_projectCorruptedException != null) {
        _projectCorruptedException.Raise(this, e);
      }
    }

    /// <summary>
    /// Вызов уведомление о составе проекта
    /// </summary>
    internal void InvokeProjectChanged(NotifyProjectChangeEventArgs e) {
      if (_projectChanged != null) {
        _projectChanged.Raise(this, e);
      }
    }

    /// <summary>
    /// Вызов уведомления о состоянии проекта
    /// </summary>
    public void InvokeProjectEvent(NotifyProjectEventEventArgs e) {
      if (_projectEvent != null) {
        _projectEvent.Raise(this, e);
      }
    }
    
    /// <summary>
    /// Project name
    /// </summary>
    public string Name {
      get {
        return _name;
      }
      // Both notifications are raised because LocalizedName falls back to this value.
      set {
        _name = value;
        NotifyPropertyChanged("Name");
        NotifyPropertyChanged("LocalizedName");
      }
    }

    /// <summary>
    /// Локализованное имя.
    /// </summary>
    public string LocalizedName {
      get {
        // In a non-default culture the plain Name is returned. In the default culture the root
        // item's ProjectName property wins when it holds a non-null string; otherwise, including
        // before a root exists, the stored name is used. Example: Name "Alpha" with root property
        // "Beta" gives "Beta" in the default culture and "Alpha" in any other.
        if (!LanguageService.IsDefaultCulture) {
          return Name;
        }
        if (_rootItem != null) {
          var prop = _rootItem.FindProperty(CommonProperties.ProjectName, false);
          var value = (string) prop?.Value;
          if (value != null) {
            return value;
          }
        }
        return _name;
      }
    }

    /// <summary>
    /// Возвращает признак - поддержка асинхронной загрузки элементов
    /// </summary>
    public bool SupportAsyncItemLoad {
      // Constant true, so ItemById creates a placeholder for an uncached id rather than failing at
      // once.
      get {
        return true;
      }
    }
    /// <summary>
    /// Returns all loaded items
    /// </summary>
    /// <returns></returns>
    public Dictionary<long, ItemInstance>.ValueCollection GetAllItems() {
      // The lock covers only fetching the collection. The returned value collection is a live view
      // of the dictionary rather than a copy; the GetItemsBy methods call ToArray on it while
      // still holding the lock.
      lock (_items) {
        return _items.Values;
      }
    }
    /// <summary>
    /// Root instance
    /// </summary>
    public ItemInstance RootItem {
      get {
        return _rootItem;
      }
      // Assigned only by AddItem, which makes the first item ever added the root; Dispose clears
      // the backing field directly.
      private set {
        _rootItem = value;
      }
    }

    /// <summary>
    /// Project type
    /// </summary>
    public ProjectType ProjectType {
      get {
        // Casts the base type, so a TypeBase of another kind makes this throw
        // InvalidCastException.
        return (ProjectType)TypeBase;
      }
    }

    /// <summary>
    /// Store instance
    /// </summary>
    public StoreInstance StoreInstance {
      get {
        return _storeInstance;
      }
      set {
        // Setting null detaches without any event. A non-null store raises StoreAttached only
        // after the field is set, so handlers can already read it.
        _storeInstance = value;
        if (_storeInstance != null) {
          InvokeProjectEvent(new NotifyProjectEventEventArgs(NotifyProjectAction.StoreAttached));
        }
      }
    }

    /// <summary>
    /// Types manager
    /// </summary>
    public TypesManager TypesManager {
      get {
        return TypesManager.Instance;
      }
    }


    /// <summary>
    /// Project management service
    /// </summary>
    public ProjectManagementService ManagementService {
      get {
        return GetService<ProjectManagementService>();
      }
    }

    /// <summary>
    /// Store service
    /// </summary>
    public StoreService StoreProjectService {
      get {
        // Throws when no store is attached; RequestItems checks the field directly and returns
        // false instead of going through this property.
        if (_storeInstance == null) {
          throw new InvalidOperationException(Resources.ProjectInstance_StoreProjectService_Не_подключено_хранилище_проекта);
        }
        return _storeInstance.StoreService;
      }
    }

    /// <summary>
    /// Менеджер операции
    /// </summary>
    public ActionManager ActionManager {
      get {
        // Fetched from the services on first use and cached. Dispose disposes and clears it, so a
        // later access fetches from the services again.
        if(_actionManager == null) {
          _actionManager = GetService<ActionManager>();
        }
        return _actionManager;
      }
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString() {
      return Name;
    }

    /// <summary>
    /// Удаление компонента из кеша
    /// </summary>
    public void RemoveItem(ItemInstance item, bool fireProjectEvent = true) {

      // Refuses the removal before touching the cache when the item lies in the scope of the
      // notification currently being handled.
      if (CurrentItemNotification != null && CurrentItemNotification.IsRecordedActionInScope(item)) {
        throw new InvalidOperationException(string.Format("Недопустимая попытка удаления элемента {0} по уведомлению {1}", item, CurrentItemNotification));
      }
      
      bool removed;
      // Only the dictionary removal happens under the lock; the event and disposal below run
      // outside it.
      lock (_items) {
        removed = _items.Remove(item.Id);
      }

      // An id that was not cached is only reported through the trace when logging is on. The
      // ItemRemoved event and disposal still follow.
      if (LoggingService.Enable) {
        if (removed) {
          LoggingService.Log("Project.RemoveItem {0} (fire={1}) \n{2}", item, fireProjectEvent, new StackTrace());
        } else {
          TimedTrace.WriteTimedWithStackAndShow("!!nonexists Project.RemoveItem {0} (fire={1})", item, fireProjectEvent);
        }
      }


      if (fireProjectEvent) {
        InvokeProjectChanged(new NotifyProjectItemChangeEventArgs(NotifyProjectChangeAction.ItemRemoved, item));
      }

      // The item is disposed only after listeners have seen the ItemRemoved event carrying it.
      item.Dispose();
    }

    /// <summary>
    /// Добавление компонента в кеш
    /// </summary>
    public void AddItem(ItemInstance item, bool fireProjectEvent = true) {

      // The first item ever added becomes the root, whether it is added directly or as a
      // placeholder by ItemById or ItemsById; later additions leave the root unchanged.
      if (RootItem == null) {
        RootItem = item;
      }

      if (LoggingService.Enable) {
        string logMessage = "";
        if (LoggingService.EnableCallStackAddItem) {
          logMessage = "\t\t\t " + new StackTrace();
        }
        LoggingService.Log("Project.AddItem " + item + logMessage);
      }

      lock (_items) {
        // Dictionary.Add throws ArgumentException when the id is already cached, and in that case
        // no ItemAdded event is raised.
        _items.Add(item.Id, item);
      }

      // ItemById and ItemsById pass false, so their placeholders raise no ItemAdded event.
      if (fireProjectEvent) {
        InvokeProjectChanged(new NotifyProjectItemChangeEventArgs(NotifyProjectChangeAction.ItemAdded, item));
      }
    }

    /// <summary>
    /// Проверка допустимости изменения связи
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public bool CanChangeLink(ItemInstance source, ItemInstance target) {
      // Returns false only when both ends lie in the recorded scope of the current notification.
      // Example: with the source in scope and the target outside it, the result is true.
      if (CurrentItemNotification != null && CurrentItemNotification.IsRecordedActionInScope(source)
          && CurrentItemNotification.IsRecordedActionInScope(target)) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Добавление связи
    /// </summary>
    public void AddLink(LinkType linkType, ItemInstance source, ItemInstance target, bool isRecordedAction = false,
      bool fireProjectEvent = true, 
      ItemInstance recordedActionContext = null, ISet<ItemInstance> recordedActionContextItems = null, ItemInstance changedSource = null, ItemInstance changedTarget = null,
      bool ignoreContextPanelNotification = false) 
    {
      if (!CanChangeLink(source, target)) {
        throw new InvalidOperationException(string.Format("Недопустимая попытка создания отношения {0} {1} {2} по уведомлению {3}", source, linkType.DisplayName, target, CurrentItemNotification));
      }

      // The two argument objects describe the same link from each side: Forward from the source
      // and Backward from the target. Each object is reused for the adding and the added
      // callbacks, with its Action switched between them.
      var sourceArgs = new NotifyItemLinkChangedEventEventArgs(source, NotifyItemLinkChangedAction.AddingLink, linkType, LinkDirection.Forward, target) {
        IsRecordedAction = isRecordedAction, RecordedActionContext = recordedActionContext, 
        RecordedActionContextItems = recordedActionContextItems, ChangedItem = changedSource, ChangedOtherItem = changedTarget,
        IgnoreContextPanelNotification = ignoreContextPanelNotification
      };
      var targetArgs = new NotifyItemLinkChangedEventEventArgs(target, NotifyItemLinkChangedAction.AddingLink, linkType, LinkDirection.Backward, source) { 
        IsRecordedAction = isRecordedAction, RecordedActionContext = recordedActionContext, 
        RecordedActionContextItems = recordedActionContextItems, ChangedItem = changedSource, ChangedOtherItem = changedTarget,
        IgnoreContextPanelNotification = ignoreContextPanelNotification
      };
      // Uninitialised ends get no callbacks and no link entry, for example placeholders not yet
      // filled from the store. Only initialised ends record the link.
      if (source.Inited) {
        source.OnLinkAdding(sourceArgs);
      }
      if (target.Inited) {
        target.OnLinkAdding(targetArgs);
      }

      if (source.Inited)
        source.AddLink(linkType, LinkDirection.Forward, target);
      if (target.Inited)
        target.AddLink(linkType, LinkDirection.Backward, source);

      // Project-level LinkAdded is raised after both sides hold the link. It comes before display
      // names are reset and before the per-item LinkAdded callbacks.
      if (fireProjectEvent) {
        OnLinkAdded(linkType, source, target);
      }

      // Display names are reset for each initialised end only after both link entries exist.
      if (source.Inited)
        source.ResetDisplayName();
      if (target.Inited)
        target.ResetDisplayName();

      // For ownership links with both ends initialised, the source's management service is told
      // about the new child before the added callbacks run.
      if (linkType == CommonLinks.Own && source.Inited && target.Inited) {
        source.ManagementService.ChildAdded(target);
      }
      // Both argument objects switch from AddingLink to AddLink here, so a handler that kept a
      // reference from the earlier callback sees the changed action.
      sourceArgs.Action = targetArgs.Action = NotifyItemLinkChangedAction.AddLink;

      if (source.Inited) {
        source.OnLinkAdded(sourceArgs);
      }
      if (target.Inited) {
        target.OnLinkAdded(targetArgs);
      }

      if (LoggingService.Enable) {
        LoggingService.Log(string.Format("Project.AddLink {0} {1} {2}", source, linkType, target));
      }
    }

    public void GotoInstance(ItemInstance target) {
      // A null target is ignored.
      if (target == null) {
        return;
      }

      // SyncTrees is forced on only for the selection call and then set back to its previous
      // value. If no SelectionService is registered, nothing is selected but the setting is still
      // restored.
      var old = CommonSettings.SyncTrees;
      CommonSettings.SyncTrees = true;
      var selectionService = GetService<SelectionService>();
      if (selectionService != null) {
        selectionService.SetSelectedComponents(new[] { target });
      }
      CommonSettings.SyncTrees = old;

    }

    #region Удаление отношения

    /// <summary>
    /// Удаление связи
    /// </summary>
    public void DeleteLink(LinkType linkType, ItemInstance source, ItemInstance target, bool isRecordedAction = false) {
      // The short form raises the project-level LinkRemoved event only for changes that are not
      // recorded actions, and passes no context items and no flags. Example: isRecordedAction true
      // gives fireProjectEvent false.
      DeleteLink(linkType, source, target, isRecordedAction, !isRecordedAction,
        null, null, null, null, NotifyItemEventFlags.None);
    }

    /// <summary>
    /// Удаление связи
    /// </summary>
    public void DeleteLink(LinkType linkType, ItemInstance source, ItemInstance target, 
      bool isRecordedAction, 
      bool fireProjectEvent,
      ItemInstance recordedActionContext = null, ISet<ItemInstance> recordedActionContextItems = null, ItemInstance changedSource = null, ItemInstance changedTarget = null,
      NotifyItemEventFlags flags = NotifyItemEventFlags.None) {
      // Logging comes before the scope check, so a refused removal is logged too.
      if (LoggingService.Enable) {
        LoggingService.Log(string.Format("Project.DeleteLink {0} {1} {2}", source, linkType, target));
      }

      // Same rule as CanChangeLink: a link whose two ends are both in the current notification's
      // recorded scope cannot be removed.
      if (CurrentItemNotification != null && CurrentItemNotification.IsRecordedActionInScope(source)
          && CurrentItemNotification.IsRecordedActionInScope(target)) {
        throw new InvalidOperationException(string.Format("Недопустимая попытка удаления отношения {0} {1} {2} по уведомлению {3}", source, linkType.DisplayName, target, CurrentItemNotification));
      }

      var sourceArgs = new NotifyItemLinkChangedEventEventArgs(source, NotifyItemLinkChangedAction.RemoveLink, linkType, LinkDirection.Forward, target) {
        IsRecordedAction = isRecordedAction, RecordedActionContext = recordedActionContext, 
        RecordedActionContextItems = recordedActionContextItems, ChangedItem = changedSource, ChangedOtherItem = changedTarget,
        Flags = flags
      };
      // On the target side ChangedItem and ChangedOtherItem are swapped, so each side's
      // ChangedItem is the changed item of its own end.
      var targetArgs = new NotifyItemLinkChangedEventEventArgs(target, NotifyItemLinkChangedAction.RemoveLink, linkType, LinkDirection.Backward, source) { 
        IsRecordedAction = isRecordedAction, RecordedActionContext = recordedActionContext, RecordedActionContextItems = recordedActionContextItems, ChangedItem = changedTarget, ChangedOtherItem = changedSource,
        Flags = flags
      };

      // The before-removal callbacks run only when both ends are initialised. The link entries
      // below are removed from whichever ends are initialised.
      if (source.Inited && target.Inited) {
        source.BeforeRemoveLink(sourceArgs);
        target.BeforeRemoveLink(targetArgs);
      }

      if (source.Inited)
        source.RemoveLink(linkType, LinkDirection.Forward, target);
      if (target.Inited)
        target.RemoveLink(linkType, LinkDirection.Backward, source);

      // Project-level LinkRemoved follows the removal of the link entries. It comes before the
      // display-name resets and the ownership bookkeeping.
      if (fireProjectEvent) {
        OnLinkRemoved(linkType, source, target);
      }
      if (source.Inited)
        source.ResetDisplayName();
      if (target.Inited)
        target.ResetDisplayName();

      // For ownership links the source's management service is told of the removed child and is
      // passed isRecordedAction.
      if (linkType == CommonLinks.Own && source.Inited && target.Inited) {
        source.ManagementService.ChildRemoved(target, isRecordedAction);
      }

      if (source.Inited && target.Inited) {
        sourceArgs.Action = targetArgs.Action = NotifyItemLinkChangedAction.RemovedLink;

        // An end that is already disposed by this point gets no after-removal callback.
        if (!source.Disposed) {
          source.AfterRemoveLink(sourceArgs);
        }
        if (!target.Disposed) {
          target.AfterRemoveLink(targetArgs);
        }
      }
    }



    #endregion

    /// <summary>
    /// Вызывается при успешном создании нового проекта
    /// </summary>
    /// <param name="disableMemoryService"></param>
    /// <param name="longOperation"></param>
    internal void OnProjectCreated(bool disableMemoryService, ILongOperation longOperation = null) {
      // The memory service is attached only when the caller has not disabled it and memory logging
      // or leak checks are on.
      if (!disableMemoryService) {
        if (MemoryService.EnableMemoryLog || MemoryService.EnableCheckLeaks) {
          var memoryService = SystemServices.Instance.GetService<MemoryService>();
          if (memoryService != null) {
            memoryService.Project = this;
          }
        }
      }

      // Creating handlers run inside one named transaction, so whatever they record is committed
      // as a single step before Created is raised.
      using (var transaction = ActionManager.CreateTransaction(Resources.ProjectInstance_OnProjectCreated_Инициализация_проекта)) {
        InvokeProjectEvent(new NotifyProjectEventEventArgs(NotifyProjectAction.Creating));
        transaction.Commit();
      }
      // The store keeps the initialisation; a new project's undo history starts empty.
      ActionManager.History?.Clear();
      InvokeProjectEvent(new NotifyProjectEventEventArgs(NotifyProjectAction.Created));
    }

    /// <summary>
    /// Вызывается в момент загрузки проекта по сети
    /// </summary>
    /// <remarks>
    /// старт загрузки проекта 
    /// - определение типа
    /// - заполняются списки, из которых будет выбираться тип компонент
    /// </remarks>
    internal void OnProjectLoading() {
      InvokeProjectEvent(new NotifyProjectEventEventArgs(NotifyProjectAction.Loading));
    }

    /// <summary>
    /// Вызывается при успешной загрузке проекта.
    /// </summary>
    internal void OnProjectLoaded() {
      InvokeProjectEvent(new NotifyProjectEventEventArgs(NotifyProjectAction.Load));
    }

    /// <summary>
    /// Вызывается по факту сохранения проекта
    /// </summary>
    internal void OnProjectSaved() {
      InvokeProjectEvent(new NotifyProjectEventEventArgs(NotifyProjectAction.Saved));
    }

    /// <summary>
    /// Вызывается до сохранения проекта (после проверки проекта)
    /// </summary>
    internal void OnBeforeProjectSave() {
      InvokeProjectEvent(new NotifyProjectEventEventArgs(NotifyProjectAction.BeforeSave));
    }

    /// <summary>
    /// Изменение значения свойства
    /// </summary>
    internal void OnItemPropertyChanged(PropertyInstance property, object oldValue) {
      InvokeProjectChanged(new NotifyProjectItemPropertyChangeEventArgs(NotifyProjectChangeAction.ItemPropertyChanged, property, oldValue));
    }

    /// <summary>
    /// Добавлена связь
    /// </summary>
    internal void OnLinkAdded(LinkType linkType, ItemInstance source, ItemInstance target) {
      InvokeProjectChanged(new NotifyProjectLinkChangeEventArgs(NotifyProjectChangeAction.LinkAdded, linkType, source, target));
    }

    /// <summary>
    /// Удалена связь
    /// </summary>
    internal void OnLinkRemoved(LinkType linkType, ItemInstance source, ItemInstance target) {
      InvokeProjectChanged(new NotifyProjectLinkChangeEventArgs(NotifyProjectChangeAction.LinkRemoved, linkType, source, target));
    }

    /// <summary>
    /// Произошло добавление/удаление/изменение в хранилище сущностей
    /// </summary>
    internal void OnClipboardChanged(NotifyProjectChangeAction action, ItemsSnapshot itemsSnapsot, List<ItemInstance> newItems, int count, ClipboardActionType actionType) {
      InvokeProjectChanged(new NotifyProjectClipboardChangeEventArgs(action, itemsSnapsot, newItems, count, actionType));
    }

    /// <summary>
    /// Take item by id
    /// </summary>
    /// <param name="id"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    public ItemInstance ItemById(long id, RequestMode mode = RequestMode.WaitRequest) {
      // Uses the three-argument form with throwing enabled, so an id that cannot be loaded raises
      // ArgumentException instead of returning null.
      return ItemById(id, mode, true);
    }

    /// <summary>
    /// Берет элементы по id
    /// </summary>
    /// <returns></returns>
    /// <exception cref="System.ArgumentException"></exception>
    public async Task<ItemInstance[]> ItemsById(long[] ids) {
      List<ItemInstance> rv = new List<ItemInstance>();
      List<ItemInstance> created = new List<ItemInstance>();
      // First pass, under the lock: every id is checked for zero, and each uncached id gets a
      // placeholder that is added without an event. A zero id throws from inside this pass.
      lock (_items) {
        foreach (long id in ids) {
          if (id == 0) {
            throw new ArgumentException("Запрос элемента с Id=0");
          }
          ItemInstance item;
          if (!_items.TryGetValue(id, out item)) {
            item = new ItemInstance { Id = id, ProjectInstance = this};
            AddItem(item, false);
            created.Add(item);
          }
          rv.Add(item);
        }
      }
      // Only uninitialised items are requested, and the await runs outside the lock. It returns at
      // once when there is nothing to load or no store is attached.
      await AsyncWaitRequestItems(rv.Where(item => !item.Inited).ToArray(), null);
      // Second pass: any listed id whose cached item is still uninitialised is dropped from both
      // the cache and the result, even if it was cached before the call. Example: for ids 5 and 7
      // where only 5 loads, the result holds just item 5 and 7 leaves the cache.
      lock (_items) {
        foreach (long id in ids) {
          ItemInstance item;
          if (_items.TryGetValue(id, out item) && !item.Inited) {
            _items.Remove(id);
            rv.Remove(item);
          }
        }

      }
      return rv.ToArray();
    }

    /// <summary>
    /// Take item by unique id
    /// </summary>
    /// <param name="id"></param>
    /// <param name="mode"></param>
    /// <param name="throwIfNotLoaded"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public ItemInstance ItemById(long id, RequestMode mode, bool throwIfNotLoaded) {
      // Zero is rejected here; unlike TryGetItemByIdFromCache, negative ids are not rejected.
      if (id == 0) {
        throw new ArgumentException("Запрос элемента с Id=0");
      }
      ItemInstance item;
      lock (_items) {
        // A cache hit is returned as is, even when it is still an uninitialised placeholder from
        // an earlier NoRequest or non-waiting lookup.
        if (_items.TryGetValue(id, out item)) {
          return item;
        }
        if (!SupportAsyncItemLoad) {
          if (throwIfNotLoaded) {
            throw new ArgumentException("Элемент не найден : " + id);
          }
          return null;
        }
        // The placeholder is cached under the same lock as the lookup, so a concurrent lookup of
        // the same id finds this instance instead of creating a second one.
        item = new ItemInstance { Id = id, ProjectInstance = this };
        AddItem(item, false);
      }
      // Мы живем в первом уровне кеша

      if (mode != RequestMode.NoRequest) {
        // NoRequest returns the bare placeholder. Every other mode sends a request, and
        // waitComplete is passed as true only for WaitRequest.
        RequestItems(new[] { item }, null, mode == RequestMode.WaitRequest, null);
      }
      // When a waited request did not fill the item, the placeholder is removed only if the cache
      // still holds this same instance; an entry replaced in the meantime stays. The caller then
      // gets an exception or null.
      if (mode == RequestMode.WaitRequest && !item.Inited) {
        lock (_items) {
          ItemInstance existItem;
          if (_items.TryGetValue(id, out existItem) && ReferenceEquals(existItem, item)) {
            _items.Remove(id);
          }
        }
        if (throwIfNotLoaded) {
          throw new ArgumentException("Элемент не найден : " + id);
        }
        return null;
      }
      return item;
    }

    /// <summary>
    /// Получает элемент из кеша
    /// </summary>
    public ItemInstance TryGetItemByIdFromCache(long id) {
      // Looks only in the cache: no placeholder is created and nothing is requested. Ids of zero
      // or below return null at once.
      if (id <= 0) {
        return null;
      }
      lock (_items) {
        ItemInstance existItem;
        if (_items.TryGetValue(id, out existItem)) {
          return existItem;
        }
      }
      return null;

    }

    /// <summary>
    /// Returns all items for requested type
    /// </summary>
    public IEnumerable<ItemInstance> GetItemsByType(ItemType type) {
      lock (_items) {
        // Filters a snapshot taken under the lock and materialises the result, so the returned
        // array does not follow later cache changes.
        return GetAllItems().ToArray().Where(c => c.ItemType == type).ToArray();
      }
    }

    /// <summary>
    /// Извлечение по имени
    /// </summary>
    /// <param name="displayName"></param>
    /// <returns></returns>
    public IEnumerable<ItemInstance> GetItemsByDisplayName(string displayName) {
      lock (_items) {
        // The snapshot is taken under the lock, but Where is lazy, so display names are compared
        // outside the lock each time the result is enumerated.
        return GetAllItems().ToArray().Where(c => c.DisplayName == displayName);
      }
    }

    /// <summary>
    /// Извлечение по метке
    /// </summary>
    /// <param name="label"></param>
    /// <returns></returns>
    public IEnumerable<ItemInstance> GetItemsByLabel(string label) {
      // A null label becomes empty, and every string contains the empty string, so it then matches
      // every item whose Tag is non-null. Example: with tags "ab" and "b", label "b" matches both,
      // and so does a null label.
      if (label == null) {
        label = "";
      }
      lock (_items) {
        return GetAllItems().ToArray().Where(c => c.GetPropertyValue<string>(CommonProperties.Tag) != null && c.GetPropertyValue<string>(CommonProperties.Tag).Contains(label));
      }
    }

    /// <summary>
    /// Dispose object
    /// </summary>
    public override void Dispose() {
      // A second call returns early once the base reports Disposed.
      if (Disposed) 
        return;
      // Set first and never cleared, so Disposing stays true during and after teardown.
      _disposing = true;
      // Unload is raised while items, store and root are still in place.
      InvokeProjectEvent(new NotifyProjectEventEventArgs(NotifyProjectAction.Unload));
      lock (_items) {
        // Items are disposed from a copied array, so the dictionary is not enumerated while they
        // dispose; the cache is then emptied.
        _items.Values.ToArray().Each(instance => instance.Dispose());
        
        _items.Clear();
      }
      // The store is detached from both sides, and its service is told the project is gone, before
      // the field is cleared.
      if (_storeInstance != null) {
        _storeInstance.ProjectInstance = null;
        _storeInstance.StoreService.ProjectDisposed();
        _storeInstance = null;
      }
      _rootItem = null;
      base.Dispose();
      // Unloaded is raised only after base.Dispose has run.
      InvokeProjectEvent(new NotifyProjectEventEventArgs(NotifyProjectAction.Unloaded));

      // The action manager is disposed after Unloaded and the cached cache-service reference is
      // dropped. If a UI service is registered, it is told to clear project state last.
      if (_actionManager != null) {
        _actionManager.Dispose();
        _actionManager = null;
      }
      _projectCacheService = null;
      var uiService = SystemServices.Instance.GetService<IUIService>();
      uiService?.ClearAfterProjectClose();
    }

    /// <summary>
    /// Заполнение кеша проекта
    /// </summary>
    public static async Task AsyncWaitRequestItems(ItemInstance[] items, ItemReaderRequestFollowLinks[] followLinks) {
      // An empty array returns at once; otherwise the request goes to the first item's project.
      if (items.Length == 0) {
        return;
      }
      var project = items[0].ProjectInstance;
      var taskWaiter = new TaskCompletionSource<object>();
      // The request does not wait, and it is skipped when nothing needs loading; its post-action
      // completes the task source. When RequestItems returns false, the method returns without
      // awaiting.
      if (project.RequestItems(items, followLinks, false, true,
        (request) => {
          taskWaiter.SetResult(null);
        })) {
        await taskWaiter.Task;
      }
    }

    /// <summary>
    /// Заполнение кеша проекта
    /// </summary>
    public static void SyncWaitRequestItems(ItemInstance[] items, ItemReaderRequestFollowLinks[] followLinks) {
      // Blocking counterpart: it passes waitComplete true but still skips the request when
      // NeedRequest finds everything loaded.
      if (items.Length == 0) {
        return;
      }
      var project = items[0].ProjectInstance;
      project.RequestItems(items, followLinks, true, true);
    }

    /// <summary>
    /// Заполнение кеша проекта
    /// </summary>
    public bool RequestItems(ItemInstance[] items, ItemReaderRequestFollowLinks[] followLinks, bool waitComplete = true,
      ILongOperation longOperation = null) {
      // This overload skips the NeedRequest check and passes no post-action, so a request is
      // issued whenever a store is attached.
      return RequestItems(items, followLinks, waitComplete, false, null, longOperation);
    }

    /// <summary>
    /// Заполнение кеша проекта
    /// </summary>
    public bool RequestItems(
      ItemInstance[] items, ItemReaderRequestFollowLinks[] followLinks, bool waitComplete, 
      bool checkIfNeed, 
      Action<ItemReaderRequest> postAction = null,
      ILongOperation longOperation = null)
    {
      // Returns false, meaning no request was made, when no store or store service is attached.
      if (_storeInstance == null) {
        return false;
      }
      var storeService = _storeInstance.StoreService;
      if (storeService == null) {
        return false;
      }
      if (items == null) {
        items = new ItemInstance[0];
      }
      
      // With checkIfNeed set, the request is skipped when every item, and every item reached
      // through the follow links up to their depth, is already initialised.
      if (checkIfNeed && !NeedRequest(items, followLinks)) {
        return false;
      }

      // Requests made while an action is executing or a transaction is recording are only traced;
      // they still go ahead.
      if (ActionManager.ActionIsExecuting) {
        TimedTrace.WriteTimedWithStack(string.Format("Попытка выполнения запроса во время выполнения отката. Запрос : {0}, Выполняемое действие : {1}",
          CollectionUtils.GetArrayString(items, 0), ActionManager.ExecutingAction));
      }
      if (LoggingService.Enable && ActionManager.RecordingTransaction != null) {
        LoggingService.Log("Попытка выполнения запроса во время записи транзакции (wait={0}). Запрос : {1}, Транзакция : {2}",  
          waitComplete, CollectionUtils.GetArrayString(items, 0), ActionManager.RecordingTransaction);
      }

      // The store service runs the request. When it hands back a request carrying a first-stage
      // event, this thread blocks in WaitForRequest, which also runs the post-action. True means a
      // request was made, not that it succeeded.
      ItemReaderRequest request = storeService.RequestItems(items, followLinks, waitComplete,
        postAction);
      if (request != null && request.FirstStageCompletedEvent != null) {
        WaitForRequest(request);
      }
      return true;

    }

    private bool NeedRequest(ItemInstance[] items, ItemReaderRequestFollowLinks[] links) {
      // Any uninitialised starting item means a request is needed, without looking at links.
      if (!items.All(item => item.Inited)) {
        return true;
      }
      if (links == null) {
        return false;
      }
      // checkedItems is shared across all link specs, so items reached through one spec are also
      // starting points for the next. ToDictionary throws when two starting items share an id.
      Dictionary<long, ItemInstance> checkedItems = items.ToDictionary(item => item.Id);
      foreach (var link in links) {
        List<ItemInstance> currentLevelItems = checkedItems.Values.ToList();
        List<ItemInstance> nextLevelItems = new List<ItemInstance>();
        // Breadth-first walk up to Depth levels. Level one is the items linked to the current set,
        // level two the items linked to those, and items already checked are not queued again.
        // Example: Depth 2 over forward Own links from the root checks children and then
        // grandchildren, returning true at the first uninitialised one.
        for (int i = 0; i < link.Depth; i++) {
          foreach (var item in currentLevelItems) {
            foreach (var firendItem in item.GetLinksCollection(link.LinkType, link.Direction)) {
              if (!firendItem.Inited) {
                return true;
              }
              if (!checkedItems.ContainsKey(firendItem.Id)) {
                nextLevelItems.Add(firendItem);
              }
            }
          }
          // An empty next level ends the walk for this spec before Depth is reached.
          if (nextLevelItems.Count == 0) {
            break;
          }
          foreach (var item in nextLevelItems) {
            checkedItems[item.Id] = item;
          }

          currentLevelItems = nextLevelItems;
          nextLevelItems = new List<ItemInstance>();
        }
      }
      return false;
    }


    private void WaitForRequest(ItemReaderRequest request) {
      // Blocks until the first stage ends and then closes the handle.
      request.FirstStageCompletedEvent.WaitOne();
      request.FirstStageCompletedEvent.Close();

      // A request error is rethrown as InvalidOperationException with the original as the inner
      // exception, and the post-action then does not run.
      if (request.Error != null) {
        throw new InvalidOperationException("Ошибка запроса из БД : " + request.Error.Message, request.Error);

      }
      request.CallPostAction();
    }

    /// <summary>
    /// Проверка непротиворечивости модели
    /// </summary>
    public void AssertValid() {
    // Runs only in debug logging mode; any violation is shown in the trace and rethrown.
    if (LoggingService.Debug) {
        try {
          lock (_items) {
            var positions = new Dictionary<int, ItemInstance>();
            foreach (var item in _items.Values) {
              if (item.Inited) {
                ItemInstance testItem = item;
                // Each initialised item must reach the root by following backward ownership links,
                // with every parent present and initialised along the way. Only the first owner is
                // followed at each step.
                while (!ReferenceEquals(testItem, RootItem)) {
                  ItemInstance parent = testItem.GetLinksCollection(CommonLinks.Own, LinkDirection.Backward).FirstOrDefault();
                  if (parent == null) {
                    throw new InvalidOperationException(string.Format("Элемент {0} не имеет родителя (при анализе {1})", testItem, item));
                  }
                  if (!parent.Inited) {
                    throw new InvalidOperationException(string.Format("Для элемента {0} не загружен родитель {1}", testItem, parent));
                  }
                  testItem = parent;
                }
                // For items whose direct children are loaded, each initialised child's
                // SiblingIndex must be below the child count and unique. Example: three children
                // may hold 0, 1 and 2; a 3, or two children at 1, throws.
                if (item.ImmediateChildsLoaded) {
                  positions.Clear();
                  foreach (var child in item.Childs) {
                    if (child.Inited) {
                      if (child.SiblingIndex >= item.Childs.Count) {
                        throw new InvalidOperationException(string.Format("{0} : Некорректная позиция {1} > кол-во подэлементов {2} (проект {3})", child,
                          child.SiblingIndex, item.Childs.Count, Name));
                      }
                      if (positions.ContainsKey(child.SiblingIndex)) {
                        throw new InvalidOperationException(string.Format("Одинаковая позиция : {0} у {1} и {2} (проект {3})", child.SiblingIndex,
                          child, positions[child.SiblingIndex], Name));
                      }
                      positions.Add(child.SiblingIndex, child);
                    }
                  }
                }
              }
            }
          }
        } catch (Exception err) {
          TimedTrace.WriteTimedWithStackAndShow(err.Message);
          throw;
        }
      }
    }

    /// <summary>
    /// Subproject management service
    /// </summary>
    public NodesHolder Nodes { get; internal set; }


    /// <summary>
    /// Атрибут указывающий режим работы проекта
    /// </summary>
    public ProjectModes ProjectMode {
      get {
        return _projectMode;
      }
      set {
        _projectMode = value;
        NotifyPropertyChanged("ProjectMode");
      }
    }

    /// <summary>
    /// Атрибут используемый качестве режима фильтрации объектов для компонентного представления проекта
    /// </summary>
    public string ProjectId {
      get {
        return _projectId;
      }
      set {
        // Unlike ProjectMode, changing this raises no property notification.
        _projectId = value;
      }
    }

    /// <summary>
    /// Запрос всех элементов проекта
    /// </summary>
    /// <param name="waitComplete"></param>
    /// <param name="longOperation"></param>
    public void RequestAllItems(bool waitComplete = true, ILongOperation longOperation = null) {
      // Requests the root with the all-children follow links and no NeedRequest check.
      RequestItems(new[] { RootItem }, ItemReaderRequestFollowLinks.AllChilds, waitComplete, longOperation);
    }

    /// <summary>
    /// Registers with the memory service when one is available; UnregisterMethod mirrors this with
    /// the same check.
    /// </summary>
    public override void RegisterMethod() {
      var memoryService = SystemServices.Instance.GetService<MemoryService>();
      if (memoryService != null){
        memoryService.RegisterProjectInstance(this);
      }
    }

    public override void UnregisterMethod() {
      var memoryService = SystemServices.Instance.GetService<MemoryService>();
      if (memoryService != null) {
        memoryService.UnregisterProjectInstance(this);
      }
    }

    /// <summary>
    /// Project Cache Service
    /// </summary>
    public ProjectCacheService ProjectCacheService {
      get {
        // Fetched and cached like ActionManager; Dispose clears the cached field.
        if (_projectCacheService == null) {
          _projectCacheService = GetService<ProjectCacheService>();
        }
        return _projectCacheService;
      }
    }

    private ProjectCacheService _projectCacheService;

    private bool _disposing;
    /// <summary>
    /// Признак того что метод Dispose выполняется (уже выполнился?)
    /// </summary>
    public bool Disposing {
      get {
        return _disposing;
      }
    }

    public void FireSaveCheckpoint() {
      // A recording transaction that already holds actions at save time is committed. A commit
      // failure is written to the trace and not rethrown, and either way the pending transaction
      // is shown in the trace. SaveCheckpoint is raised afterwards.
      ITransaction transaction = ActionManager.RecordingTransaction;
      if (transaction != null && transaction.AccumulatingAction.Count > 0) {
        try {
          ((Transaction)transaction).Commit();
        } catch (Exception err) {
          AlvaVio.Library.TimedTrace.WriteException(err);
        }
        TimedTrace.WriteTimedAndShow("!Незавершенная транзакция при сохранении проекта : {0}", transaction); // записываться не должно
      }
      InvokeProjectEvent(new NotifyProjectEventEventArgs(NotifyProjectAction.SaveCheckpoint));
    }
  }
}
