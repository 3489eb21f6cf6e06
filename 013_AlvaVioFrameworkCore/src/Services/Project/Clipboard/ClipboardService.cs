/*
 * Copies, cuts and duplicates project items by keeping item snapshots in memory under numbered
 * clipboard slots. ExecuteCommand first turns the command parameter into root items or a
 * DuplicateCommandParameter, then dispatches. Copy calls CopyToClipboard; Cut copies and then
 * deletes inside one transaction; Duplicate copies into the temporary slot and pastes back under
 * the original parents. CopyToClipboard loads the items with their children and references, builds
 * an ItemsSnapshot, stores it in _copyActions and passes it to the Wcf wrapper. PasteFromClipboard
 * takes either data from another project or the stored snapshot and rebuilds items recursively
 * through InsertSnapshot, whose id map lets AddLink or the links recovery dialog restore links
 * between copied items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer;
using AlvaVio.Framework.Core.Services.Project.LinksRecovery;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Library;
using System.Threading.Tasks;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard
{
    [Browsable(false)]
    [ServiceRegisterType(typeof(ClipboardService))]
    [ServiceDefinition(typeof(ClipboardServiceConfig))]
    public class ClipboardService : ProjectService
    {
        /// <summary>
        /// Fixed slot ids: Copy and Cut always write slot 1, and every Duplicate overwrites slot 2
        /// before pasting from it.
        /// </summary>
        public const int UserClipboardId = 1;
        public const int TempClipboardId = 2;

        // static services items and links small id
        protected const int FirstCustomId = 10;

        /// <summary>
        /// One ClipboardAction per slot id; storing under an existing id replaces the earlier
        /// snapshot, so a new Copy drops the previous user clipboard content.
        /// </summary>
        protected Dictionary<int, ClipboardAction> _copyActions = new Dictionary<int, ClipboardAction>();

        /// <summary>
        /// Next slot handed out when CopyToClipboard is called with id 0; it starts at 10 and grows
        /// by one per such call, so the first two calls get 10 and 11.
        /// </summary>
        protected int _nextCustomId = FirstCustomId;

        /// <summary>
        /// Static, so shared by every instance of the service; read and set only under SyncObject
        /// by ConsecutiveLock, and cleared again by the continuation that ConsecutiveLock
        /// schedules.
        /// </summary>
        private static bool IsConsecutiveCall = false;
        private static object SyncObject = new object();

        private WcfManagerWrapper m_WcfManagerWrapper;

        /// <summary>
        /// Created on first access and bound to the current ProjectInstance; XmlIgnore keeps the
        /// wrapper out of XML serialization of the service.
        /// </summary>
        [XmlIgnore]
        public WcfManagerWrapper Wcf
        {
            get
            {
                if(m_WcfManagerWrapper == null)
                {
                    m_WcfManagerWrapper = new WcfManagerWrapper(ProjectInstance);
                }
                return m_WcfManagerWrapper;
            }
        }

        /// <summary>
        /// Works in two passes: the first switch normalizes the parameter, the second acts on it.
        /// itemsParam is parsed for every command, so Copy and Cut with an explicit parameter use
        /// ParseParameter's root items directly.
        /// </summary>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            var itemsParam = ParseParameter(commandParameter);
            switch (command)
            {
                case "ApplicationCommands.Copy":
                case "ApplicationCommands.Cut":
                    // With no parameter, Copy and Cut fall back to ItemServiceHlp.GetRootItems
                    // over the current selection; without a SelectionService the empty array from
                    // ParseParameter(null) is kept.
                    if (commandParameter == null)
                    {
                        var selectionService = ProjectInstance.GetService<SelectionService>();
                        if (selectionService != null)
                        {
                            itemsParam = ItemServiceHlp.GetRootItems(selectionService.CurrentSelection);
                        }
                    }
                    break;
                case "DuplicateItems":
                    // val starts at 1. A single ItemInstance becomes a one-item request with count
                    // 1. Because of short-circuiting, a null parameter skips TryParse and keeps
                    // count 1 over the selection, while text such as "3" gives count 3 over the
                    // selection. A parameter that fails to parse is left as it was, and the
                    // dispatch below only acts on a DuplicateCommandParameter.
                    int val = 1;
                    if (commandParameter is ItemInstance)
                    {
                        commandParameter = new DuplicateCommandParameter()
                        {
                            Items = new[] { (ItemInstance)commandParameter },
                            Count = val
                        };

                    }
                    else if (commandParameter == null || (int.TryParse(commandParameter.ToString(), out val)))
                    {
                        var selectionService = ProjectInstance.GetService<SelectionService>();
                        commandParameter = new DuplicateCommandParameter()
                        {
                            Items = selectionService.CurrentSelection.ToArray(),
                            Count = val
                        };
                    }
                    break;
            }

            switch (command)
            {
                case "ApplicationCommands.Copy":
                    CopyToClipboard(itemsParam, UserClipboardId);
                    return null;

                case "ApplicationCommands.Cut":
                    foreach (var item in itemsParam)
                    {
                        // Before-delete notifications go out to the loaded children first and
                        // outside the transaction; the delete below passes NotNotifyBeforeDelete,
                        // consistent with these notifications already having been raised.
                        item.NavigateLoadedChilds(child =>
                        {
                            child.OnBeforeDelete(false, null, null, default(NotifyItemEventFlags));
                        }, true);
                    }

                    // The copy must run inside the transaction and before the deletes, because the
                    // snapshot can only be taken while the items still exist.
                    using (var transaction = ProjectInstance.ActionManager.CreateTransaction("Вырезать в буфер " + itemsParam.Select(item => item.FullName).GetArrayString(), requestUserConfirmation: true))
                    {
                        CopyToClipboard(itemsParam, UserClipboardId);

                        foreach (var item in itemsParam)
                        {
                            // Items already disposed when their turn comes are skipped rather than
                            // deleted again.
                            if (!item.Disposed)
                            {
                                item.ManagementService.Delete(false, null, true, NotifyItemEventFlags.NotNotifyBeforeDelete);
                            }
                        }

                        transaction.Commit();
                    }

                    return null;

                case "DuplicateItems":
                    if (commandParameter is DuplicateCommandParameter par)
                    {
                        // Only the root items of the request are duplicated, and
                        // startLongOperation is true so the paste shows progress.
                        return Duplicate(ItemServiceHlp.GetRootItems(par.Items), par.Count, true);
                    }
                    return null;
            }
            return base.ExecuteCommand(command, commandParameter);
        }


        /// <summary>
        /// Creates a long operation with a total of 1 and disposes it after the block runs; a null
        /// block still creates and disposes the operation.
        /// </summary>
        private void ExecuteLongOperation(string name, Action<ILongOperation> codeBlock)
        {
            using (ILongOperation longOperation = ProjectInstance.GetService<IUIService>().CreateLongOperation(name, 1))
            {
                if (null == codeBlock)
                {
                    return;
                }

                codeBlock(longOperation);
            }
        }


        /// <summary>
        /// Repeats ExecuteCommand's parameter normalization, but only when a SelectionService
        /// exists. For DuplicateItems a null parameter fills Items only, and a boxed int is taken
        /// as the count directly.
        /// </summary>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            var selectionService = ProjectInstance.GetService<SelectionService>();
            if (null != selectionService)
            {
                switch (command)
                {
                    case "ApplicationCommands.Cut":
                    case "ApplicationCommands.Copy":
                        {
                            if (commandParameter == null)
                            {
                                // The selection is passed as is; ParseParameter later accepts it
                                // as an IEnumerable and reduces it to root items.
                                commandParameter = selectionService.CurrentSelection;
                            }
                        }
                        break;
                    case "DuplicateItems":
                        if (commandParameter == null)
                        {
                            commandParameter = new DuplicateCommandParameter()
                            {
                                Items = selectionService.CurrentSelection.ToArray(),
                            };
                        }
                        else if (commandParameter is ItemInstance)
                        {
                            commandParameter = new DuplicateCommandParameter()
                            {
                                Items = new[] { (ItemInstance)commandParameter },
                                Count = 1
                            };

                        }
                        else if (commandParameter is int)
                        {
                            commandParameter = new DuplicateCommandParameter()
                            {
                                Items = selectionService.CurrentSelection.ToArray(),
                                Count = (int)commandParameter
                            };
                        }
                        else if (int.TryParse(commandParameter.ToString(), out int val))
                        {
                            commandParameter = new DuplicateCommandParameter()
                            {
                                Items = selectionService.CurrentSelection.ToArray(),
                                Count = val
                            };
                        }
                        break;
                }
            }

            // Any item at all clears this flag, whatever its ManagementService, so it is still
            // true only when the parsed list is empty, and an empty list disables the command.
            bool allItemManagersNull = true;

            switch (command)
            {
                case "ApplicationCommands.Cut":
                case "ApplicationCommands.Copy":
                    if (commandParameter == null)
                    {
                        return false;
                    }

                    var itemsParam = ParseParameter(commandParameter);

                    foreach (var item in itemsParam)
                    {
                        allItemManagersNull = false;

                        // Items without a ManagementService cannot veto; any item whose manager
                        // forbids copying, or forbids deletion in the case of Cut, disables the
                        // whole command.
                        if (item.ManagementService != null && !item.ManagementService.CanCopyItem)
                        {
                            return false;
                        }

                        if (item.ManagementService != null && command == "ApplicationCommands.Cut" && !item.ManagementService.CanDelete())
                        {
                            return false;
                        }
                    }
                    if (allItemManagersNull)
                    {
                        return false;
                    }

                    return true;

                case "DuplicateItems":
                    if (commandParameter is DuplicateCommandParameter dpp)
                    {
                        var items = ParseParameter(dpp.Items);
                        foreach (var item in items)
                        {
                            allItemManagersNull = false;
                            if (item.ManagementService != null && !item.ManagementService.CanCopyItem)
                            {
                                return false;
                            }

                            // Each item's parent manager must accept a copy of it; item.Parent and
                            // its ManagementService are used without a null check.
                            if (!item.Parent.ManagementService.CanInsertCopy(item, false))
                            {
                                return false;
                            }
                        }
                        if (allItemManagersNull)
                        {
                            return false;
                        }

                        return true;
                    }
                    // A parameter that is not a DuplicateCommandParameter, such as text that did
                    // not parse, reaches this line and yields true.
                    return true;

                default:
                    return base.CanExecuteCommand(command, commandParameter);
            }
        }

        /// <summary>
        /// Turns a command parameter into root items. A single item gives a one-element array and
        /// null gives an empty one. Any IEnumerable is filtered to its ItemInstance elements and
        /// reduced by GetRootItems. A string is an IEnumerable of chars, so "3" ends up here and
        /// yields no items.
        /// </summary>
        private ItemInstance[] ParseParameter(object param)
        {
            if (param is ItemInstance)
            {
                return new ItemInstance[] { (ItemInstance)param };
            }
            if (param == null)
            {
                return new ItemInstance[0];
            }
            if (param is IEnumerable)
            {
                return ItemServiceHlp.GetRootItems(((IEnumerable)param).OfType<ItemInstance>());
            }
            return new ItemInstance[0];
        }

        /// <summary>
        /// False when the project has no store instance; otherwise the store project service
        /// decides. The result controls whether copy and paste record ClipboardActions and is
        /// passed, inverted, to the ItemsSnapshot constructor.
        /// </summary>
        private bool HasStoreClipboardService
        {
            get
            {
                if (ProjectInstance.StoreInstance == null)
                {
                    return false;
                }
                return ProjectInstance.StoreProjectService.SupportClipboardService;
            }
        }

        /// <summary>
        /// Returns the slot actually used, so a caller that passes 0 learns the id it was given.
        /// The slot is overwritten if it already holds a snapshot.
        /// </summary>
        public int CopyToClipboard(ItemInstance[] sources, int clipboardId)
        {
            if (clipboardId == 0)
            {
                clipboardId = _nextCustomId++;
            }

            // Loads all children and referenced items first, so the snapshot below sees complete
            // subtrees and link targets.
            ProjectInstance.RequestItems(sources, ItemReaderRequestFollowLinks.AllChildsWithReferences);

            bool itemsHaveChilds = sources.Any(item => item.HasChilds);

            var itemsSnapshot = new ItemsSnapshot(sources, !HasStoreClipboardService);

            ClipboardAction clipboardAction = new ClipboardAction(itemsSnapshot, null, clipboardId, ClipboardActionType.Copy, itemsHaveChilds);
            _copyActions[clipboardId] = clipboardAction;
            // An undo-manager record is written only with a store clipboard service and when some
            // source has children, and it is kept outside any transaction.
            if (HasStoreClipboardService && itemsHaveChilds)
            {
                ProjectInstance.ActionManager.RecordAction(clipboardAction, false, noTransaction: true);
            }

            // The WCF wrapper may return no message, in which case the system clipboard is left
            // untouched.
            var message = Wcf.CopyData(itemsSnapshot);
            message?.ToClipboard();

            return clipboardId;
        }

        /// <summary>
        /// Stores a snapshot built elsewhere in the user slot, without loading items or going
        /// through WCF. A null snapshot gives false for itemsHaveChilds, because null compared with
        /// true is false, and a ClipboardAction holding null is still stored. Root child counts of
        /// 0 and 2 give true.
        /// </summary>
        public int CopyOtherToClipboard(ItemsSnapshot snapshots)
        {
            var itemsHaveChilds = snapshots?.RootSnapshots.Any(item => item.Childs?.Count() > 0) == true;
            ClipboardAction clipboardAction = new ClipboardAction(snapshots, null, UserClipboardId, ClipboardActionType.Copy, itemsHaveChilds);
            _copyActions[UserClipboardId] = clipboardAction;
            if (HasStoreClipboardService && itemsHaveChilds)
            {
                ProjectInstance.ActionManager.RecordAction(clipboardAction, false, noTransaction: true);
            }
            return UserClipboardId;
        }

        /// <summary>
        /// Returns an empty array at once for no sources, without opening a transaction. Otherwise
        /// one transaction covers the copy and every paste, so two sources duplicated three times
        /// give six new items that undo as a unit.
        /// </summary>
        public ItemInstance[] Duplicate(ItemInstance[] sources, int count, bool startLongOperation = false)
        {
            if (sources.Length == 0)
            {
                return new ItemInstance[0];
            }

            var actionName = "Дублировать " + count + " раз ";
            // The name ends with the item's string form for one source, or with the source count
            // and SelectionService.GetElementText's word for that count when there are several.
            if (sources.Length == 1)
            {
                actionName += sources.First();
            }
            else
            {
                actionName = $"{actionName} {sources.Length} {SelectionService.GetElementText(sources.Length)}";
            }

            ItemInstance[] result;
            using (Transaction transaction = ProjectInstance.ActionManager.CreateTransaction(actionName, requestUserConfirmation: true))
            {
                CopyToClipboard(sources, TempClipboardId);

                // Parents line up with sources by index, so copies of source i are pasted under
                // the parent of source i.
                var parents = sources.Select(source => source.Parent).ToArray();
                result = PasteFromClipboard(out var needRollback, parents, TempClipboardId, count, ClipboardActionType.Duplicate, sources, startLongOperation, allowLinksRecoveryDialog: true, isLocal: true);
                // When the links recovery dialog asks for a rollback, the whole transaction is
                // undone and no items are returned.
                if (needRollback)
                {
                    transaction.Rollback();
                    return new ItemInstance[0];
                }
                transaction.Commit();
            }

            return result;
        }

        /// <summary>
        /// Lets one caller through per time window. The first caller sets the flag and starts a
        /// task that sleeps for the given milliseconds; its continuation clears the flag. Callers
        /// in between get false. FromCurrentSynchronizationContext throws when the calling thread
        /// has no synchronization context, and the flag is cleared only once that context runs the
        /// continuation.
        /// </summary>
        private bool ConsecutiveLock(int milliseconds)
        {
            var t = new Task(() =>
            {
                Thread.Sleep(milliseconds);
            });

            lock (SyncObject)
            {
                if (!IsConsecutiveCall)
                {
                    IsConsecutiveCall = true;
                    t.ContinueWith(task => IsConsecutiveCall = false, TaskScheduler.FromCurrentSynchronizationContext());
                    t.Start();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Wraps the inner paste with the links recovery dialog and connection clean-up;
        /// needRollback tells the caller to roll back its transaction, which this method does not
        /// do itself.
        /// </summary>
        public ItemInstance[] PasteFromClipboard(out bool needRollback, ItemInstance[] parents, int clipboardId, int count, ClipboardActionType actionType = ClipboardActionType.Paste, ItemInstance[] sources = null, bool startLongOperation = false, bool allowLinksRecoveryDialog = false, bool isLocal = true)
        {
            needRollback = false;

            LinksRecoveryDialogWrapper linksRecoveryDialogWrapper = null;
            // A dialog wrapper exists only when the dialog is allowed, the action is Paste or
            // Duplicate, and the dialog service reports EnableUI; otherwise links are restored
            // directly.
            if ((allowLinksRecoveryDialog && actionType == ClipboardActionType.Paste) || (allowLinksRecoveryDialog && actionType == ClipboardActionType.Duplicate))
            {
                var recoveryDialogService = ProjectInstance.GetService<ILinksRecoveryDialogService>();
                linksRecoveryDialogWrapper = recoveryDialogService.EnableUI ? new LinksRecoveryDialogWrapper(recoveryDialogService, isLocal) : null;
            }

            var connections = new List<ItemInstance>();
            var newItems = PasteFromClipboard(parents, clipboardId, count, actionType, sources, startLongOperation, linksRecoveryDialogWrapper, isLocal, connections);

            // The dialog is shown once, after every copy is inserted, so all links it deferred
            // during insertion are resolved together.
            if (linksRecoveryDialogWrapper != null && linksRecoveryDialogWrapper.ShowDialog() == LinksRecoveryDialogResult.NeedRollback)
            {
                needRollback = true;
            }

            // Connection items gathered during insertion are deleted unless they have both an
            // outgoing and an incoming Scheme link, so no pasted connection is left with only one
            // end.
            foreach (var connection in connections)
            {
                var connectTo1 = connection.Links.FirstOrDefault(x => x.LinkType.Is(TypesManager.Instance.GetLinkType("Scheme.OutLink")));
                var connectTo2 = connection.Links.FirstOrDefault(x => x.LinkType.Is(TypesManager.Instance.GetLinkType("Scheme.InLink")));

                if (connectTo1 == null || connectTo2 == null)
                {
                    connection.ManagementService.Delete(false, null, false, NotifyItemEventFlags.DontChangeInheritors);
                }
            }

            return newItems;
        }

        /// <summary>
        /// Throws KeyNotFoundException when nothing was ever copied to clipboardId, because the
        /// slot is indexed directly, even when the data ends up coming from another project.
        /// </summary>
        public ItemInstance[] PasteFromClipboard(ItemInstance[] parents, int clipboardId, int count, ClipboardActionType actionType = ClipboardActionType.Paste, ItemInstance[] sources = null, bool startLongOperation = false, LinksRecoveryDialogWrapper recoveryDialogWrapper = null, bool isLocal = true, List<ItemInstance> connections=null)
        {
            bool allowLinksRecoveryDialog = (recoveryDialogWrapper != null);
            var newItems = new List<ItemInstance>();

            bool hasClipboardService = HasStoreClipboardService;
            var clipboardSnapshot = _copyActions[clipboardId];

            // For Duplicate, a clone of the sources tracks where each next copy goes; the clone
            // leaves the caller's array unchanged.
            var itemsSnapsot = actionType == ClipboardActionType.Duplicate && sources != null? (ItemInstance[])sources.Clone() : null;

            ItemsSnapshot itemSnapsot;
            // For LocalData, WcfManagerNotInitialized and AnotherSuccess the locally stored snapshot is
            // used; any other result keeps the snapshot received from the other project.
            WcfResult result = Wcf.TryGetDataFromOtherProject(out itemSnapsot);
            switch(result)
            {
                case WcfResult.LocalData:
                case WcfResult.WcfManagerNotInitialized:
                case WcfResult.AnotherSuccess:
                    itemSnapsot = clipboardSnapshot.ItemsSnapsot;
                    break;
            }
            IUIService uiService = ProjectInstance.GetService<IUIService>();
            // The outer operation counts one tick per copy; a stub is used when no progress UI was
            // requested.
            using (var longOperation = startLongOperation ? uiService.CreateLongOperation(Resources.LongOperation_вставка_элементов, count) : LongOperationStub.Create())
            {
                for (var copyIndex = 0; copyIndex < count; copyIndex++)
                {

                    var itemsCount = itemSnapsot.ExternalItems?.Count() ?? 0;
                    var childsCount = itemSnapsot.RootSnapshots?.Count() ?? 0;
                    // Nested progress expects one tick per external item plus one per root
                    // snapshot.
                    using (var parentLongOperation = LongOperationsHelper.StartNestedOrStub(longOperation, itemsCount + childsCount))
                    {
                        // A new map for each copy, so the links of every copy connect to that
                        // copy's own new items and not to earlier copies.
                        var mapSourceIdToTarget = new Dictionary<long, ItemInstance>();

                        foreach (var externalItemSnapshot in itemSnapsot.ExternalItems)
                        {
                            // External items are placed by resolving their ParentPath from the
                            // first target parent; those without a path or whose parent is not
                            // found are skipped, and none are added to the returned list.
                            if (externalItemSnapshot.ParentPath != null)
                            {
                                var parent = externalItemSnapshot.ParentPath.FindOne(parents[0], parents[0]);
                                if (parent != null)
                                {
                                    if (isLocal)
                                    {
                                        // In local mode, an item definition with a paste condition
                                        // can refuse the found parent, and that external item is
                                        // then skipped.
                                        if(externalItemSnapshot.Def?.PasteCondition != null && !externalItemSnapshot.Def.CanPaste(externalItemSnapshot.Snapshot, parent))
                                        {
                                            continue;
                                        }
                                    }

                                    var newItem = InsertSnapshot(itemSnapsot, parent, externalItemSnapshot.Snapshot, mapSourceIdToTarget, isRoot: true, actionType, copyIndex + 1, recoveryDialogWrapper, connections);

                                    parentLongOperation.Tick(1);
                                }
                            }
                        }

                        for (var rootIndex = 0; rootIndex < childsCount; rootIndex++)
                        {
                            // Root i goes under parent i, or under parents[0] when there are fewer
                            // parents; pasting three roots into one target puts all three there.
                            ItemInstance newItem = InsertSnapshot(itemSnapsot, rootIndex < parents.Length ? parents[rootIndex] : parents[0], itemSnapsot.RootSnapshots[rootIndex], mapSourceIdToTarget, isRoot: true, actionType, copyIndex + 1, recoveryDialogWrapper, connections);
                            if (itemsSnapsot != null)
                            {
                                // The new copy is ordered against the previous one in that
                                // position and then replaces it, so copy 1 follows the source and
                                // copy 2 follows copy 1.
                                newItem.ManagementService.ChangeItemOrder(itemsSnapsot[rootIndex]);
                                itemsSnapsot[rootIndex] = newItem;
                            }

                            newItems.Add(newItem);

                            newItem.NavigateChilds(item =>
                            {
                                // Loaded notifications mark the new root as CopyRoot and every
                                // descendant as CopyChild.
                                item.OnLoaded((item == newItem) ? NotifyLoadItemReason.CopyRoot : NotifyLoadItemReason.CopyChild);
                            }, true);

                            parentLongOperation.Tick(1);
                        }
                    }

                    if (hasClipboardService)
                    {
                        // As in CopyToClipboard, an undo-manager record is written only when the
                        // store supports clipboards and some root has children.
                        if (itemSnapsot.RootSnapshots.Any(s => s.Childs?.Count > 0))
                        {
                            ClipboardAction action = new ClipboardAction(itemSnapsot, newItems, clipboardId, actionType, true);
                            ProjectInstance.ActionManager.RecordAction(action, false, noTransaction: true);
                        }
                    }
                }
            }
            // The project hears about the paste once, after all copies, with the snapshot that was
            // actually used and the total count.
            ProjectInstance.OnClipboardChanged(NotifyProjectChangeAction.ClipboardPaste, itemSnapsot, newItems, count, actionType);

            return newItems.ToArray();
        }

        /// <summary>
        /// Builds one item from a snapshot and recurses into its children. Roots keep their own
        /// sibling index, get a fresh name from the parent, and link to the parent without
        /// recording; children record their link. Each created item is mapped by its snapshot id so
        /// links can be restored.
        /// </summary>
        internal ItemInstance InsertSnapshot(ItemsSnapshot itemsSnapsot, ItemInstance parent, ItemSnapshot itemSnapshot, Dictionary<long, ItemInstance> mapSourceIdToTarget, bool isRoot, ClipboardActionType actionType, int index, LinksRecoveryDialogWrapper linksRecoveryDialogWrapper = null, List<ItemInstance> connections = null, bool ignoreContextPanelNotification = false)
        {
            bool allowLinksRecoveryDialog = linksRecoveryDialogWrapper != null;

            ItemInstance newItem = ProjectInstance.ManagementService.CreateItem(itemSnapshot.ItemType, fireEvent: true);

            if(connections != null)
            {
                // Items of either connection type are collected so the caller can later drop those
                // left without both ends.
                if(itemSnapshot.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.View.Connection")) || itemSnapshot.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.Program.Connection")))
                {
                    connections.Add(newItem);
                }
            }

            foreach (var propertySnapshot in itemSnapshot.Props)
            {
                // У скопированных корневных элементов не следует изменять порядковый номер
                if (!isRoot || propertySnapshot.PropertyType != CommonProperties.SiblingIndex)
                {
                    object value = propertySnapshot.Value;
                    // For Duplicate, properties marked IncrementOnDuplicate are shifted by the
                    // copy number: a value of 5 becomes 8 in the third copy. Convert.ChangeType
                    // back to the property's type throws when the sum does not fit.
                    if (actionType == ClipboardActionType.Duplicate && propertySnapshot.PropertyType.IncrementOnDuplicate)
                    {
                        if (value != null)
                        {
                            value = Convert.ChangeType(Convert.ToInt64(value) + index, propertySnapshot.PropertyType.ValueType);
                        }
                    }
                    newItem.SetProperty(propertySnapshot.PropertyType, value);
                }
            }

            try
            {
                // Notifications stay locked while children and links are added, and the finally
                // block always unlocks them, even when insertion throws.
                newItem.ManagementService.LockNotifications = true;
                if (itemSnapshot.Childs != null)
                {
                    // Children are inserted depth-first before this item is mapped or linked to
                    // its parent, so every descendant is in the map before this item's own links
                    // are restored.
                    foreach (var childSnapshot in itemSnapshot.Childs)
                    {
                        InsertSnapshot(itemsSnapsot, newItem, childSnapshot, mapSourceIdToTarget, isRoot: false, actionType, index, linksRecoveryDialogWrapper, connections);
                    }
                }

                // Inner links whose other end is not yet in the map are left out when AddLink or
                // AddLinkInDialogMode handles them.
                mapSourceIdToTarget[itemSnapshot.ItemId] = newItem;

                if (isRoot)
                {
                    ChildItemDef parentDef = parent.ManagementService.FindInsertCopyPos(newItem);
                    string refName = (string)newItem.FindPropertyValue(CommonProperties.RefName);
                    string displayName = (string)newItem.FindPropertyValue(CommonProperties.DisplayName);
                    PropertyType sourceType = null;
                    string sourceName;
                    // RefName is the name source only when there is no display name; otherwise the
                    // display name is used, or the type's display name when there is none.
                    if (refName != null && displayName == null)
                    {
                        sourceName = refName;
                        sourceType = CommonProperties.RefName;
                    }
                    else
                    {
                        sourceName = displayName ?? newItem.ItemType.DisplayName;
                    }
                    // The insert position found by the parent supplies the name format; without
                    // one, "{DisplayName}{Number}" is used.
                    string nameFormat = parentDef != null ? parentDef.DisplayNameFormat : "{DisplayName}{Number}";
                    parent.ManagementService.SetNewItemName(newItem, sourceName, nameFormat, sourceType);
                }

                // The link's project event records it in the open transaction, so undo unlinks the
                // pasted item; only the root's link reaches the item triggers (isRecordedAction false).
                ProjectInstance.AddLink(CommonLinks.Own, parent, newItem, isRecordedAction: !isRoot, ignoreContextPanelNotification:ignoreContextPanelNotification);

                foreach (var linkSnapshot in itemSnapshot.Links)
                {
                    if (allowLinksRecoveryDialog)
                    {
                        AddLinkInDialogMode(newItem, linkSnapshot, itemsSnapsot, itemSnapshot, mapSourceIdToTarget, linksRecoveryDialogWrapper, isRoot, actionType);
                    }
                    else
                    {
                        AddLink(newItem, linkSnapshot, itemsSnapsot, itemSnapshot, mapSourceIdToTarget, isRoot);
                    }
                }
            }
            finally
            {
                newItem.ManagementService.LockNotifications = false;
            }

            return newItem;
        }

        /// <summary>
        /// Inner links need the other end among the items already pasted; outer links are resolved
        /// through the snapshot's ExternalItemResolver when it has one, or by id in this project.
        /// An unresolved end means no link. Only non-root items record the link.
        /// </summary>
        public void AddLink(ItemInstance newItem, LinkSnapshot link, ItemsSnapshot itemsSnapsot, ItemSnapshot itemSnapshot, Dictionary<long, ItemInstance> mapSourceIdToTarget, bool isRoot)
        {
            ItemInstance otherItem;

            if (link.InnerType == InnerLinkType.Inner)
            {
                if (!mapSourceIdToTarget.TryGetValue(link.GetOtherId(itemSnapshot.ItemId), out otherItem))
                {
                    return;
                }
            }
            else
            {
                var otherItemId = link.GetOtherId(itemSnapshot.ItemId);

                if (itemsSnapsot.ExternalItemResolver != null)
                {
                    // Direction is Forward when the pasted item was the link's source in the
                    // snapshot, and Backward otherwise.
                    otherItem = itemsSnapsot.ExternalItemResolver(otherItemId, link.LinkType, link.SourceId == itemSnapshot.ItemId ? LinkDirection.Forward : LinkDirection.Backward);
                }
                else
                {
                    otherItem = ProjectInstance.ItemById(otherItemId); // external link.
                }
                if (otherItem == null)
                    return;
            }

            AddLinkNow(itemSnapshot, link, newItem, otherItem, !isRoot);
        }

        /// <summary>
        /// Like AddLink, but links the dialog can handle are passed to it instead of being created.
        /// The name shown comes from a link-as-instance, then from the WCF name of a missing item,
        /// then from the resolved target's full name; with either of the first two the target is
        /// not resolved and stays null.
        /// </summary>
        public void AddLinkInDialogMode(ItemInstance newItem, LinkSnapshot link, ItemsSnapshot itemsSnapsot, ItemSnapshot itemSnapshot, Dictionary<long, ItemInstance> mapSourceIdToTarget, LinksRecoveryDialogWrapper linksRecoveryDialogWrapper, bool isRoot, ClipboardActionType actionType)
        {
            ItemInstance targetItem = null;

            var targetId = link.GetOtherId(itemSnapshot.ItemId);

            string sourceName = null;
            if (link.HasLinkAsInstance)
            {
                sourceName = link.LinkAsInstance.VirtualFullName;
            }
            else if (!string.IsNullOrEmpty(link.WcfOtherItemFullNameIfMissing))
            {
                sourceName = link.WcfOtherItemFullNameIfMissing;
            }
            else
            {
                if (link.InnerType == InnerLinkType.Inner)
                {
                    if(!mapSourceIdToTarget.TryGetValue(targetId, out targetItem))
                    {
                        return;
                    }
                }
                else
                {
                    if (itemsSnapsot.ExternalItemResolver != null)
                    {
                        targetItem = itemsSnapsot.ExternalItemResolver(targetId, link.LinkType, link.SourceId == itemSnapshot.ItemId ? LinkDirection.Forward : LinkDirection.Backward);
                    }
                    else
                    {
                        targetItem = ProjectInstance.ItemById(targetId);
                    }
                }
            }
            sourceName = sourceName ?? targetItem?.FullName;

            // CanHandleLink learns whether a target was found; when it declines, or no name is
            // available, the link is created at once if the target exists and the snapshot does
            // not mark it to be ignored.
            if (sourceName != null && linksRecoveryDialogWrapper.CanHandleLink(link, targetItem != null))
            {
                Action<ItemInstance> pasteLinkAsInstance = linkAsInstance => { };
                if (link.HasLinkAsInstance && link.LinkAsInstance.ChildrenSnapshot != null)
                {
                    // The callback pastes the link-as-instance children under the instance the
                    // dialog creates, with its own id map, as non-root items and copy number 1,
                    // and without collecting connections.
                    pasteLinkAsInstance = (linkAsInstance) =>
                    {
                        var mapTarget = new Dictionary<long, ItemInstance>();
                        foreach (var rootInstance in link.LinkAsInstance.ChildrenSnapshot.RootSnapshots)
                        {
                            InsertSnapshot(link.LinkAsInstance.ChildrenSnapshot, linkAsInstance, rootInstance, mapTarget, isRoot: false, actionType, 1, linksRecoveryDialogWrapper);
                        }
                    };
                }
                linksRecoveryDialogWrapper.HandleLink(link, newItem, itemSnapshot.ItemId, sourceName, targetItem, isRoot, pasteLinkAsInstance);
            }
            else
            {
                if (targetItem != null && !link.RecoveryDialogIgnoreLink)
                {
                    AddLinkNow(itemSnapshot, link, newItem, targetItem, !isRoot);
                }
            }
        }

        /// <summary>
        /// Restores the snapshot's direction: when the snapshot item was the link's source, the new
        /// item is the source. The link type's CanConnect can still refuse the pair, and then no
        /// link is made.
        /// </summary>
        public void AddLinkNow(ItemSnapshot itemSnapshot, LinkSnapshot linkSnapshot, ItemInstance newItem, ItemInstance otherItem, bool isRecordedAction)
        {
            var thisItem = (linkSnapshot.SourceId == itemSnapshot.ItemId) ? newItem : otherItem;
            var thatItem = (linkSnapshot.SourceId == itemSnapshot.ItemId) ? otherItem : newItem;

            if (linkSnapshot.LinkType.CanConnect(thisItem, thatItem))
            {
                ProjectInstance.AddLink(linkSnapshot.LinkType, thisItem, thatItem, isRecordedAction);
            }
        }

        /// <summary>
        /// Null when the slot holds no snapshot.
        /// </summary>
        public ItemsSnapshot GetClipboardSnapshot(int clipboardId)
        {
            if (_copyActions.TryGetValue(clipboardId, out var clipboardAction))
            {
                return clipboardAction.ItemsSnapsot;
            }
            return null;
        }

        /// <summary>
        /// A new empty list when the slot is empty; otherwise the stored snapshot's root list.
        /// </summary>
        public List<ItemSnapshot> GetSourceItems(int clipboardId)
        {
            ClipboardAction clipboardAction;
            if (_copyActions.TryGetValue(clipboardId, out clipboardAction))
            {
                return clipboardAction.ItemsSnapsot.RootSnapshots;
            }
            return new List<ItemSnapshot>();
        }
    }
}
