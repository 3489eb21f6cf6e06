/*
 * Creates, caches and disposes the child views that a container view shows for data items, and
 * keeps the current selection valid when those items are deleted or unloaded. Each cached view is
 * keyed by its item's Id text followed by a context string, so one item can have several views.
 * Creation resolves a visual type from the view mapping first and falls back to an editor adapter
 * named by the item's InstanceTypeName property. Each cached item gets link and change handlers,
 * and on removal they always correct the selection first and clear the cache second. A project
 * Unload event or Dispose turns those handlers off for good, so teardown does not start selection
 * work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

using System.ComponentModel.DataAnnotations.Schema;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Store;

namespace AlvaVio.Framework.Core.Services.Visual
{
    /// <summary>
    /// Container service that owns the views of its container's items and ties their lifetime to
    /// item removal events.
    /// </summary>
    [DisplayName("Сервис контейнера представлений")]
    [ServiceDefinition(typeof(VisualContainerServiceConfig), LoadOrder = 20)]    
    public class VisualContainerService : VisualService, IDisposable
    {
        /// <summary>
        /// Cache of views keyed by GetKey; Childs exposes it too, and its Service back reference is
        /// set in the constructor and cleared in Dispose.
        /// </summary>
        private readonly VisualInstanceKeyedCollection _visualInstanceCache;
        /// <summary>
        /// Set on project Unload and in Dispose and never reset here, so once set both item
        /// handlers return at once.
        /// </summary>
        private bool _disableHandlers = false;
        
        private const string ItemFocusServiceName = "ItemFocusService";
        private const string FocusServiceName = "FocusService";

        /// <summary>
        /// Extra views disposed in Dispose; clearing a cached view also removes it from this list,
        /// so it is not disposed twice.
        /// </summary>
        public List<VisualInstance> ToDispose = new List<VisualInstance>(); 

        public VisualContainerService()
        {
            _visualInstanceCache = new VisualInstanceKeyedCollection();
            _visualInstanceCache.Service = this;
        }

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();

            // Unsubscribing before subscribing keeps one subscription if the service is attached
            // more than once.
            if (VisualInstance != null && VisualInstance.ItemInstance != null && VisualInstance.ItemInstance.ProjectInstance != null)
            {
                VisualInstance.ItemInstance.ProjectInstance.ProjectEvent -= ProjectInstance_ProjectEvent;
                VisualInstance.ItemInstance.ProjectInstance.ProjectEvent += ProjectInstance_ProjectEvent;
            }
        }

        void ProjectInstance_ProjectEvent(object sender, NotifyProjectEventEventArgs e)
        {
            if (e.Action == NotifyProjectAction.Unload)
            {
                _disableHandlers = true;
            }
        }

        /// <summary>
        /// Uses an empty context, so this gets the same view as a cache entry keyed by the bare
        /// item Id.
        /// </summary>
        public VisualInstance this[ItemInstance dataContext]
        {
            get { return GetInstance(dataContext, true, ""); }
        }

        public VisualInstance this[ItemInstance dataContext, string Context]
        {
            get { return GetInstance(dataContext, true, Context); }
        }

        /// <summary>
        /// Returns the cached view for the item and context, or creates and caches one; it returns
        /// null for a null item or when no visual type can be resolved.
        /// </summary>
        public VisualInstance GetInstance(ItemInstance dataContext, bool checkParentAndthrowException, string Context, ItemInstance originalContextItem = null)
        {            
            VisualInstance inst = null;
            if (dataContext == null)
            {
                return null;                
            }

            // For example Id 42 with context "Edit" gives key "42Edit", while an empty context
            // gives "42".
            var key = dataContext.Id + Context;

            if (_visualInstanceCache.ContainsKey(key))
            {
                inst = _visualInstanceCache[key];
            }
            else
            {
                var parent = this.VisualInstance.ItemInstance;
                if (checkParentAndthrowException && parent != null && dataContext.UngroupedParent != parent)
                    parent.ItemType.Is(CommonItems.GroupItem);
                inst = AddVisualInstance(dataContext, Context);
            }

            if (inst != null)
            {
                // This is overwritten on every call, so a cached view keeps only the value from
                // the latest lookup, which may be null.
                inst.OriginalContextItem = originalContextItem;
            }
            
            return inst;
        }

        /// <summary>
        /// Reports whether a view exists or could be made, without creating or caching one.
        /// </summary>
        public bool HasInstance(ItemInstance dataContext, string Context)
        {
			if (dataContext == null) {
                return false;
            }
            string visKey = dataContext.Id.ToString() + Context;
            if (_visualInstanceCache.ContainsKey(visKey))
            {
                return true;
            }
            IEditorAdapter progAdapt = null;
            // Resolving may still build an editor adapter through GetProgramEditor, which is then
            // dropped.
            VisualType visType = GetVisualType(dataContext, this.VisualInstance.VisualType, out progAdapt);
            if (visType != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds straight to the cache without the item handlers that AddVisualInstance subscribes.
        /// </summary>
        public void AddChild(VisualInstance inst)
        {
            Childs.Add(GetKey(inst), inst);
        }

        public void RemoveChild(VisualInstance inst)
        {
            Childs.Remove(GetKey(inst));
        }

        /// <summary>
        /// Asks the project to load the item with all of its children and references.
        /// </summary>
        public static void RequestBeforeOpen(ItemInstance inst)
        {
            inst.ProjectInstance.RequestItems(new[] { inst }, ItemReaderRequestFollowLinks.AllChildsWithReferences);
        }

        #region Cache

        /// <summary>
        /// Returns the element built by the view's creator, or null when the view or its creator is
        /// null.
        /// </summary>
        public object this[VisualInstance instance]
        {
            get
            {
                if (instance == null) return null;
                var vc = instance.VisualCreator;
                if (vc != null)
                    return vc.VisualElement;
                return null;
            }
        }

        /// <summary>
        /// Looks up each item by its bare Id, so only views cached with an empty context are found;
        /// items with no view are skipped, and the rest keep the input order.
        /// </summary>
        public VisualInstance[] this[IList<ItemInstance> selected]
        {
            get
            {
                var item = this.VisualInstance;
                var tmpList = new List<VisualInstance>();                                
                {
                    foreach (var instance in selected)
                    {
                        if (_visualInstanceCache.ContainsKey(GetKey(instance)))
                        {
                            var t = _visualInstanceCache[GetKey(instance)];
                            tmpList.Add(t);
                        }
                    }
                }
              

                return tmpList.ToArray();
            }
        }

        /// <summary>
        /// Builds an editor adapter from the type named in the item's InstanceTypeName property,
        /// using the type's parameterless constructor.
        /// </summary>
        public static IEditorAdapter GetProgramEditor(ItemInstance dataContext)
        {
            IEditorAdapter result = null;
            var strAttr = dataContext.GetPropertyValue<string>(CommonProperties.InstanceTypeName);
            if (strAttr != null)
            {
                try
                {
                    var t = TypesManager.Instance.ResolveType(strAttr);
                    // Only types that implement IEditorAdapter are created; any other type leaves
                    // the result null.
                    if (t.GetInterfaces().Contains(typeof(IEditorAdapter)))
                        result = Activator.CreateInstance(t) as IEditorAdapter;
                    // An adapter that reports no editor is dropped, so callers get null instead.
                    if ((result != null) && !(result.HasEditor()))
                        result = null;
                }
                catch (Exception exc)
                {
                    // Resolution or construction errors are traced and the method returns null
                    // rather than throwing.
                    TimedTrace.WriteException(false, exc, dataContext.FullNameWithIdType, strAttr);
                }
            }

            return result;
        }

        /// <summary>
        /// The mapping lookup wins; the adapter is tried only when it finds nothing, and
        /// programAdapter stays null unless the adapter supplied the type.
        /// </summary>
        public static VisualType GetVisualType(ItemInstance dataContext, VisualType type, out IEditorAdapter programAdapter)
        {
            programAdapter = null;
            VisualType result = GetVisualType(dataContext, type);
            if (result == null)
            {
                programAdapter = GetProgramEditor(dataContext);
                if (programAdapter != null)
                {
                    result = programAdapter.GetVisualType();
                }
            }
            return result;
        }

        public static VisualType GetVisualType(ItemInstance dataContext, VisualType type)
        {
            return MapVisualToContextService.FindVisualType(dataContext, type);
        }

        private VisualInstance AddVisualInstance(ItemInstance dataContext, string Context = "")
        {
            if (dataContext == null)
            {
                return null;
            }

            IEditorAdapter progAdapter = null;

            // The container's own visual type is passed as the context for finding the child's
            // type.
            var visType = GetVisualType(dataContext, this.VisualInstance.VisualType, out progAdapter);
            if (visType == null)
            {
                return null;
            }
            var res = (VisualInstance)visType.CreateInstance(this.VisualInstance, dataContext);
            if (res == null)
            {
                return null;
            }
            // Context is set before caching so that GetKey(res) includes it in the key.
            res.Context = Context;

            if (progAdapter != null)
            {
                // With an adapter, the view's element is the adapter's editor for the new view.
                res.VisualCreator.SetVisualElement(progAdapter.GetEditor(res));
            }

            // Unsubscribe then subscribe, so several views of one item leave one handler of each
            // kind on it.
            dataContext.ItemLinkChanged -= dataContext_ItemLinkChanged;
            dataContext.ItemLinkChanged += dataContext_ItemLinkChanged;
            _visualInstanceCache.Add(GetKey(res), res);

            dataContext.ItemChanged -= dataContext_ItemChanged;
            dataContext.ItemChanged += dataContext_ItemChanged;
            
            return res;
        }

        /// <summary>
        /// Caches a view built elsewhere; views with no item are refused and return null.
        /// </summary>
        public VisualInstance AddVisualInstance(VisualInstance inst)
        {
            if (inst == null)
            {
                return null;
            }

            var item = inst.ItemInstance;
            if (item == null)
                return null;
            
            item.ItemLinkChanged -= dataContext_ItemLinkChanged;
            item.ItemLinkChanged += dataContext_ItemLinkChanged;
            _visualInstanceCache.Add(GetKey(inst), inst);

            item.ItemChanged -= dataContext_ItemChanged;
            item.ItemChanged += dataContext_ItemChanged;
            
            return inst;
        }

        /// <summary>
        /// Handlers are removed even when nothing is cached; only the entry under the bare Id, the
        /// empty context, is removed and disposed.
        /// </summary>
        public void ClearCacheForItem(ItemInstance inst)
        {
            inst.ItemLinkChanged -= dataContext_ItemLinkChanged;
            inst.ItemChanged -= dataContext_ItemChanged;
            if (_visualInstanceCache.ContainsKey(GetKey(inst)))
            {
                var instance = _visualInstanceCache[GetKey(inst)];
                _visualInstanceCache.Remove(GetKey(inst));
                instance.Dispose();
                ToDispose.Remove(instance);
            }
        }


        /// <summary>
        /// Views with no item are keyed by the hash code of their type name, so two item-less views
        /// of one type share a key.
        /// </summary>
        public static string GetKey(VisualInstance inst)
        {
            if (inst.ItemInstance == null)
                return inst.VisualType.TypeName.GetHashCode().ToString();
            return inst.ItemInstance.Id.ToString() + inst.Context;
        }

        public static string GetKey(ItemInstance inst)
        {
            return inst.Id.ToString();
        }

        /// <summary>
        /// Removes and disposes the view stored under this view's own key, so views with a context
        /// are found too.
        /// </summary>
        public void ClearCacheForItem(VisualInstance inst)
        {
            var key = GetKey(inst);
            if (inst.ItemInstance != null)
            {
                inst.ItemInstance.ItemLinkChanged -= dataContext_ItemLinkChanged;
                inst.ItemInstance.ItemChanged -= dataContext_ItemChanged;
                if (_visualInstanceCache.ContainsKey(key))
                {
                    var instance = _visualInstanceCache[key];
                    _visualInstanceCache.Remove(GetKey(instance));
                    instance.Dispose();
                    ToDispose.Remove(instance);
                }
            }
            else
            {
                var vType = inst.VisualType.TypeName.GetHashCode();
                if (_visualInstanceCache.ContainsKey(key))
                {
                    var instance = _visualInstanceCache[key];
                    _visualInstanceCache.Remove(GetKey(instance));
                    // Item-less views are disposed only if not yet disposed.
                    if (!instance.Disposed) 
                        instance.Dispose();
                    ToDispose.Remove(instance);
                }
            }
        }

        #endregion

        #region Handlers

        void dataContext_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (_disableHandlers)
                return;
            
            // The RemoveLink notice comes before the link is gone, so the selection is corrected
            // while the item can still be found.
            if (e.LinkType == CommonLinks.Own
                && e.Action == NotifyItemLinkChangedAction.RemoveLink
                && e.Direction == LinkDirection.Backward)
            {
                //Первый. Корректируем выделение.
                CorrectSelectionAfterRemove(e.Item);
            }
            // The RemovedLink notice follows the removal, so the cache is cleared only after the
            // selection has moved.
            if (e.LinkType == CommonLinks.Own
                && e.Action == NotifyItemLinkChangedAction.RemovedLink
                && e.Direction == LinkDirection.Backward)
            {
                //Второй. Чистим кэш для удаляемого элемента.
                this.ClearCacheForItem(e.Item);
            }
        }
        /// <summary>
        /// Takes a Tuple of view and selection type as an object and applies it to the project's
        /// selection service; errors are traced, not rethrown.
        /// </summary>
        public void InternalCorrectSelectionAfterRemove(object obj)
        {
            try
            {
                var InstContService = VisualInstance.ProjectInstance?.GetService<SelectionService>();
                if (InstContService != null)
                {
                    var tmpObj = obj as Tuple<VisualInstance, SelectionTypes>;
                    if (tmpObj != null && tmpObj.Item1 != null)
                        InstContService.SetCurrentVisuals(new[] { tmpObj.Item1 },
                                                          tmpObj.Item2, true);
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);                
            }
        }

        /// <summary>
        /// Moves the selection away from a removed item, then queues a focus check through the UI
        /// service.
        /// </summary>
        public void CorrectSelectionAfterRemove(ItemInstance instance)
        {
            if (instance == null) return;
            // A global switch on ItemInstance turns this correction off.
            if (ItemInstance.DenyCorrectSelection)
                return;
            var uiService = instance.ProjectInstance.GetService<IUIService>();
            var instCont = instance.ProjectInstance.GetService<SelectionService>();
            if (instCont != null)
            {
                // This case is taken only when the removed item is the single selected item and
                // the project is not disposing.
                if (instCont.CurrentSelection.Count == 1 &&
                    !instance.ProjectInstance.Disposing &&
                    instCont.CurrentSelection.First() == instance) 
                   
                {
                    if (instance.Parent != null)
                    {
                        // Parent is non-null here, so SelectSiblingOnDelete returns a sibling or
                        // the parent and never null.
                        var sel = SelectSiblingOnDelete(instCont, instance);
                        VisualInstance vi = null;
                        var selStr = sel.Id.ToString();
                        // When the target has no cached view under its bare Id, the container's
                        // own view is used.
                        if (_visualInstanceCache.ContainsKey(selStr))
                        {
                            vi = _visualInstanceCache[selStr];
                        }
                        else
                        {
                            vi = VisualInstance;
                        }
                        InternalCorrectSelectionAfterRemove(new Tuple<VisualInstance, SelectionTypes>(vi,
                                                                                                     SelectionTypes.
                                                                                                         Replace));
                    }
                    else
                    {
                        // A single selected item with no parent toggles its own view out of the
                        // selection.
                        VisualInstance vi = null;
                        var instStr = instance.Id.ToString();
                        if (_visualInstanceCache.ContainsKey(instStr))
                        {
                            vi = _visualInstanceCache[instStr];
                        }
                        else
                        {
                            vi = VisualInstance;
                        }
                        InternalCorrectSelectionAfterRemove(new Tuple<VisualInstance, SelectionTypes>(vi,
                                                                                                     SelectionTypes.
                                                                                                         Toggle));
                    }
                }
                else
                {
                    // In every other case the removed item's view is taken out of the selection
                    // with Remove.
                    VisualInstance vi = null;
                    var instStr = instance.Id.ToString();
                    if (_visualInstanceCache.ContainsKey(instStr))
                    {
                        vi = _visualInstanceCache[instStr];
                    }
                    else
                    {
                        vi = VisualInstance;
                    }
                    InternalCorrectSelectionAfterRemove(new Tuple<VisualInstance, SelectionTypes>(vi,
                                                                                                 SelectionTypes.
                                                                                                     Remove));
                }
                
                // Runs later through LazyInvoke, after the removal has finished.
                uiService.LazyInvoke(CorrectEditorFocus);
            }
        }

        /// <summary>
        /// Acts only once the container's own view is disposed, and then gives focus to its nearest
        /// live ancestor.
        /// </summary>
        private void CorrectEditorFocus()
        {
            if (!this.VisualInstance.Disposed)
                return;
           
            foreach (var parent in this.VisualInstance.ParentsList)
            {
                if (!parent.Disposed)
                {
                    // The focus service type is resolved by name and used through dynamic, so
                    // IsFocused is bound at run time.
                    dynamic service = parent.GetService(TypesManager.Instance.ResolveType(ItemFocusServiceName)) as ServiceBase;
                    if (service != null)
                    {
                        service.IsFocused = true;
                        // Stops at the first live parent that has the service.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the next sibling by SiblingIndex, else the previous one, else the parent; with
        /// siblings 0, 1 and 2, deleting 1 gives 2, and deleting 2 gives 1.
        /// </summary>
        private static ItemInstance SelectSiblingOnDelete(SelectionService serv, ItemInstance sel)
        {
            var parent = sel.Parent;
            if (parent == null)
                return null;
            var children = from item in parent.OrderedChilds where item.SiblingIndex > sel.SiblingIndex select item;
            if (children.FirstOrDefault() == null)
            {
                // No later sibling was found, so the nearest earlier one is chosen, using the
                // highest lower index.
                children = from item in parent.OrderedChilds where item.SiblingIndex < sel.SiblingIndex select item;
                if (children.FirstOrDefault() == null)
                {
                    return parent;
                }
                return children.OrderByDescending(c => c.SiblingIndex).First();
            }
            return children.OrderBy(c => c.SiblingIndex).First();
        }

        void dataContext_ItemChanged(object sender, NotifyItemChangedEventEventArgs e)
        {
            if (_disableHandlers)
                return;
            
            // Delete and Unload are handled the same way.
            if (e.Action == NotifyItemChangedAction.Delete || e.Action == NotifyItemChangedAction.Unload)
            {
                this.CorrectSelectionAfterRemove(e.Item);
            }

            // Selection is corrected before the cache is cleared, so the selection code still finds
            // the cached view of the deleted item.
            if (e.Action == NotifyItemChangedAction.Delete || e.Action == NotifyItemChangedAction.Unload)
            {
                // Uses the event sender, not e.Item, to choose which cache entry to clear.
                var item = sender as ItemInstance;
                if (item != null)
                    this.ClearCacheForItem(item);
            }
        }

        /// <summary>
        /// Null-tolerant wrappers over the two ClearCacheForItem overloads.
        /// </summary>
        public void ClearCache(VisualInstance dataContext)
        {
            if (dataContext != null)
            {
                ClearCacheForItem(dataContext);
            }
        }

        public void ClearCache(ItemInstance dataContext)
        {
            if (dataContext != null)
            {
                ClearCacheForItem(dataContext);
            }
        }

        #endregion

        public VisualInstanceKeyedCollection Childs
        {
            get { return _visualInstanceCache; }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Set first so that events raised while views are disposed are ignored.
            _disableHandlers = true;

            if (VisualInstance != null && VisualInstance.ItemInstance != null && VisualInstance.ItemInstance.ProjectInstance != null)
            {
                VisualInstance.ItemInstance.ProjectInstance.ProjectEvent -= ProjectInstance_ProjectEvent;
            }

            // Iterates a snapshot, since ClearCacheForItem removes entries from the cache.
            foreach (var item in _visualInstanceCache.ToArray())
            {
                this.ClearCacheForItem(item.Value);
            }
            // Views cleared above were already removed from ToDispose, so only the views left in
            // it are disposed here.
            foreach (var instance in ToDispose)
            {
                instance.Dispose();
            }
           
            _visualInstanceCache.Service = null;
            ToDispose.Clear();
        }

        #endregion
    }

}
