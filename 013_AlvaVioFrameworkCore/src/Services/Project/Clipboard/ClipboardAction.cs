/*
 * Undoable clipboard operation that, on execute and undo, either reconnects saved links between
 * the copied items and items outside them, or removes item subtrees together with such links.
 * Paste and Duplicate reapply links on execute and delete the newly created items on undo; Delete
 * does the reverse, and Copy changes nothing in either direction. Both directions first block on
 * PendingWriteOperationEvent, which is set from outside, so that a still-running clipboard write
 * finishes before the project is touched. Removal is split in two: DeleteInnerItemsAndLinks
 * collects subtree items and drops outer links, and the ActionDone handler removes the items from
 * the project only if the whole action succeeded.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using System.Collections.Generic;
using AlvaVio.Library;
using AlvaVio.Library.Gui;
using AlvaVio.Framework.Core.Properties;

using AlvaVio.Library.Persistence;
using ExecutionContext = AlvaVio.Framework.Core.Services.Project.UndoRedo.ExecutionContext;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard
{
    public class ClipboardAction : AbstractAction
    {
        #region fields
        private readonly int _clipboardId;
        private readonly ClipboardActionType _actionType;
        private readonly bool _hasChilds;
        /// <summary>
        /// Its root snapshots give the item ids removed by a Delete and the text placed into
        /// Description.
        /// </summary>
        private readonly ItemsSnapshot _itemsSnapsot;
        /// <summary>
        /// Ids of the items created by a paste or duplicate, removed again on undo; null when the
        /// constructor got no list.
        /// </summary>
        private readonly List<long> _newItemsId;
        /// <summary>
        /// Ids of already loaded (Inited) items among those last collected for removal;
        /// ApplyOuterLinks resets it to null, so it reflects only the latest run.
        /// </summary>
        private List<long> _deletedLoadedItemsId;
        /// <summary>
        /// Links between the copied items and items outside them, assigned through
        /// LoadedOuterLinks; while null, no outer links are added or removed.
        /// </summary>
        private List<LinkSnapshot> _loadedOuterLinks;
        /// <summary>
        /// Items gathered for removal, kept until ActionDone_Delete removes them after a successful
        /// run.
        /// </summary>
        private List<ItemInstance> _deletedInnerItems;
        /// <summary>
        /// While it holds a non-signalled event, WaitForPendingClipboardAction blocks; it is read
        /// under lock(this).
        /// </summary>
        public ManualResetEvent PendingWriteOperationEvent;
        /// <summary>
        /// Link endpoints fetched without a request that were not yet loaded when links were
        /// reapplied; null if there were none.
        /// </summary>
        private ItemInstance[] _requestedItems;
        #endregion

        #region .ctor
        /// <summary>
        /// Only the ids of newItems are kept, not the instances, so undo looks them up again in the
        /// project cache.
        /// </summary>
        public ClipboardAction(ItemsSnapshot itemsSnapsot, List<ItemInstance> newItems, int clipboardId, ClipboardActionType actionType, bool hasChilds)
        {
            _clipboardId = clipboardId;
            _actionType = actionType;
            _hasChilds = hasChilds;
            _itemsSnapsot = itemsSnapsot;
            if (newItems != null)
            {
                _newItemsId = newItems.Select(item => item.Id).ToList();
            }
            // Description uses a format resource per action type, filled with the root snapshots
            // as text; any other type leaves it unset.
            if (actionType == ClipboardActionType.Copy)
            {
                Description = string.Format(Resources.ClipboardAction_ClipboardAction_Копирование_в_буфер__0_, CollectionUtils.GetArrayString(itemsSnapsot.RootSnapshots));
            }
            else if (actionType == ClipboardActionType.Paste || actionType == ClipboardActionType.Duplicate)
            {
                Description = string.Format(Resources.ClipboardAction_ClipboardAction_Вставка_из_буфера_копии__0_, CollectionUtils.GetArrayString(itemsSnapsot.RootSnapshots));
            }
            else
                if (actionType == ClipboardActionType.Delete)
            {
                Description = string.Format(Resources.ClipboardAction_ClipboardAction_Удаление_через_буфер__0_, CollectionUtils.GetArrayString(itemsSnapsot.RootSnapshots));
            }
        }

        #endregion

        #region properties
        public List<long> DeletedLoadedItemsId
        {
            get { return _deletedLoadedItemsId; }
        }
        public bool HasChilds
        {
            get { return _hasChilds; }
        }
        public ClipboardActionType ActionType
        {
            get { return _actionType; }
        }
        public int ClipboardId
        {
            get { return _clipboardId; }
        }
        public ItemsSnapshot ItemsSnapsot
        {
            get { return _itemsSnapsot; }
        }
        public List<LinkSnapshot> LoadedOuterLinks
        {
            get { return _loadedOuterLinks; }
            set { _loadedOuterLinks = value; }
        }
        public List<long> NewItemsId
        {
            get { return _newItemsId; }
        }
        public ItemInstance[] RequestedItems
        {
            get { return _requestedItems; }
        }
        #endregion

        #region actions implementation

        /// <summary>
        /// Delete only unlinks here and defers removing the items to ActionDone, so they leave the
        /// project only when the action succeeds.
        /// </summary>
        protected override void ExecuteCore(ExecutionContext context)
        {
            WaitForPendingClipboardAction();
            if (_actionType == ClipboardActionType.Paste || _actionType == ClipboardActionType.Duplicate)
            {
                ApplyOuterLinks(context.Project);
                context.AfterActionDone += ActionDone_Insert;
            }
            else if (_actionType == ClipboardActionType.Delete)
            {
                DeleteInnerItemsAndLinks(context.Project, ItemsSnapsot.RootSnapshots.Select(snapshot => snapshot.ItemId));
                context.ActionDone += ActionDone_Delete;
            }
        }

        /// <summary>
        /// Mirror of ExecuteCore: undoing a paste deletes the items it created, undoing a delete
        /// reapplies the saved outer links.
        /// </summary>
        protected override void UnExecuteCore(ExecutionContext context)
        {
            WaitForPendingClipboardAction();
            if (_actionType == ClipboardActionType.Paste || _actionType == ClipboardActionType.Duplicate)
            {
                DeleteInnerItemsAndLinks(context.Project, NewItemsId);
                context.ActionDone += ActionDone_Delete;
            }
            else if (_actionType == ClipboardActionType.Delete)
            {
                ApplyOuterLinks(context.Project);
                context.AfterActionDone += ActionDone_Insert;
            }
        }

        /// <summary>
        /// Unsubscribes first so the handler runs once per execution; on failure the collected
        /// items stay in the project.
        /// </summary>
        private void ActionDone_Delete(ExecutionContext context, bool success)
        {
            context.ActionDone -= ActionDone_Delete;
            if (success)
            {
                _deletedInnerItems.ForEach(item => context.Project.RemoveItem(item, false));
            }
        }

        /// <summary>
        /// Only waits for any pending clipboard write to finish once the action is over, then
        /// unsubscribes.
        /// </summary>
        private void ActionDone_Insert(ExecutionContext context, bool success)
        {
            WaitForPendingClipboardAction();
            context.AfterActionDone -= ActionDone_Insert;
        }


        /// <summary>
        /// Adds what GetAllChilds(true, false) returns for each id found in the cache; ids not in
        /// the cache are skipped silently. Nothing is removed from the project here.
        /// </summary>
        private void DeleteInnerItemsAndLinks(ProjectInstance project, IEnumerable<long> itemsId)
        {
            _deletedInnerItems = new List<ItemInstance>();
            foreach (var id in itemsId)
            {
                var item = project.TryGetItemByIdFromCache(id);
                if (item != null)
                {
                    _deletedInnerItems.AddRange(item.GetAllChilds(true, false));
                }
            }
            //Удаление внешннх ссылок - так как удаление происходит без верхнего уровня - линки
            //не удаляются автоматически вместе со связанным элементом
            if (_loadedOuterLinks != null)
            {
                RemoveOuterLinks(project);
            }

            // Example: if three items are collected and only two have Inited set, just those two
            // ids are recorded.
            _deletedLoadedItemsId = _deletedInnerItems.Where(item => item.Inited).Select(item => item.Id).ToList();
        }

        /// <summary>
        /// A link is deleted only when both its source and target are in the project cache; other
        /// snapshots are skipped. LoadedOuterLinks must be set before calling, as the loop has no
        /// null check.
        /// </summary>
        public void RemoveOuterLinks(ProjectInstance project)
        {
            foreach (var outerLink in _loadedOuterLinks)
            {
                var source = project.TryGetItemByIdFromCache(outerLink.SourceId);
                var target = project.TryGetItemByIdFromCache(outerLink.TargetId);
                if (source != null && target != null)
                {
                    project.DeleteLink(outerLink.LinkType, source, target, true);
                }
            }
        }

        /// <summary>
        /// For InnerToOuter and InnerToRoot the target must be in the cache and the source is
        /// fetched with RequestMode.NoRequest; for OuterToInner and RootToInner the roles swap. A
        /// link whose cached endpoint is missing is skipped.
        /// </summary>
        public void ApplyOuterLinks(ProjectInstance project)
        {
            lock (this)
            {
                // Results of any previous run are cleared first, so RequestedItems describes only
                // this run.
                _requestedItems = null;
                _deletedLoadedItemsId = null;

                if (_loadedOuterLinks == null) return;
                var reqItems = new HashSet<ItemInstance>();

                foreach (LinkSnapshot stub in _loadedOuterLinks)
                {
                    try
                    {
                        if (LoggingService.Enable)
                            LoggingService.Log("ApplyOuterLinks > {0}", stub);

                        if (stub.InnerType == InnerLinkType.InnerToOuter || stub.InnerType == InnerLinkType.InnerToRoot)
                        {
                            ItemInstance target = project.TryGetItemByIdFromCache(stub.TargetId);
                            if (target == null) continue;
                            ItemInstance src = project.ItemById(stub.SourceId, RequestMode.NoRequest);

                            if (!src.Inited && !reqItems.Contains(src))
                                reqItems.Add(src);

                            // Added on the cached target as a backward link, whereas the other
                            // branch adds a forward link on the cached source.
                            target.AddLink(stub.LinkType, LinkDirection.Backward, src);
                        }
                        else if (stub.InnerType == InnerLinkType.OuterToInner || stub.InnerType == InnerLinkType.RootToInner)
                        {
                            ItemInstance src = project.TryGetItemByIdFromCache(stub.SourceId);
                            if (src == null) continue;
                            ItemInstance target = project.ItemById(stub.TargetId, RequestMode.NoRequest);

                            src.AddLink(stub.LinkType, LinkDirection.Forward, target);

                            if (!target.Inited && !reqItems.Contains(target))
                                reqItems.Add(target);
                        }

                    }
                    catch (global::System.Exception x)
                    {
                        // An exception for one link is traced and the loop continues with the
                        // next.
                        TimedTrace.WriteException(x);
                    }
                }

                // The HashSet merges repeats, so three stubs whose fetched endpoint is the same
                // unloaded item give one entry.
                if (reqItems.Count > 0) _requestedItems = reqItems.ToArray();
            }
        }

        /// <summary>
        /// Дожидается полного выполнения связанного действия в буфере обмена
        /// </summary>
        public void WaitForPendingClipboardAction()
        {
            // The event is only read inside the lock; the wait itself happens outside it, so the
            // lock is not held while blocking.
            ManualResetEvent e;
            lock (this)
            {
                e = PendingWriteOperationEvent;
            }
            if (e != null)
            {
                if (LoggingService.Enable)
                    LoggingService.Log("WaitForPendingClipboardAction item='{0}' op='{1}' in \n {2}", this, PendingWriteOperationEvent, new StackTrace());
                using (new CursorChanger(false))
                {
                    try
                    {
                        // An exception from WaitOne is traced and swallowed, so the caller
                        // continues as if the write had finished.
                        e.WaitOne();
                    }
                    catch (global::System.Exception x)
                    {
                        TimedTrace.WriteException(false, x);
                    }
                }
            }
        }

        #endregion
    }



}
