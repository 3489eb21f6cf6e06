/*
 * Decides whether item-management commands may run for the service's item, and inserts or
 * synchronizes child items driven by ChildItemDef descriptions. CanExecuteCommand dispatches on
 * the command string. Most branches first pass CheckProtections, then defer to CanPaste,
 * CanDelete, CanInsertInheratedCopy or the base service. UpdateChilds walks a definition tree and
 * makes the existing children match it by remapping, retyping, renaming, deleting and inserting
 * children, recursing per child under a per-item reentrancy flag. InsertInheritedCopy builds a
 * linked copy inside one transaction. InsertConnectedCopy installs CorrectRWAccess as the
 * CopyImplementationInserted handler only for the duration of its InsertCopy call.
 */
using WcfDataTransfer = AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Properties;
using SelbeLia.Types;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
    public partial class ItemsManagementService : ItemService, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Paste is allowed only when each clipboard snapshot finds an insert position under inst,
        /// and those positions share one parent definition. The snapshots come from another project
        /// when the WCF transfer yields data, otherwise from the local user clipboard.
        /// </summary>
        private bool CanPaste(ItemInstance inst)
        {
            if (inst == null)
                return false;

            if (inst.ProjectInstance == null)
                return false;

            // Group items are refused outright when the configuration forbids adding them.
            if (!Config.CanAddGroupItem && inst.ItemType.Is(CommonItems.GroupItem))
                return false;

            ClipboardService clipboardService = inst.ProjectInstance.GetService<ClipboardService>();

            ItemsSnapshot otherProjectItems;
            // Three result codes mean no usable foreign data, so the local user clipboard is used.
            // Every other code takes the snapshots delivered from the other project.
            var result = clipboardService.Wcf.TryGetDataFromOtherProject(out otherProjectItems);
            List<ItemSnapshot> snapshots;
            if (result == WcfDataTransfer.WcfResult.WcfManagerNotInitialized
                || result == WcfDataTransfer.WcfResult.LocalData
                || result == WcfDataTransfer.WcfResult.Failure)
            {
                // A null or empty user clipboard leaves nothing to paste.
                if (clipboardService.GetSourceItems(ClipboardService.UserClipboardId) == null || clipboardService.GetSourceItems(ClipboardService.UserClipboardId).Count == 0)
                    return false;

                snapshots = clipboardService.GetSourceItems(ClipboardService.UserClipboardId);
            }
            else
            {
                snapshots = otherProjectItems.RootSnapshots;
                // Only on FirstSuccess is the foreign data also stored into the local clipboard.
                if (result == WcfDataTransfer.WcfResult.FirstSuccess)
                    clipboardService.CopyOtherToClipboard(otherProjectItems);
            }

            // index lets the first snapshot be treated strictly: it must always find a position.
            int index = -1;
            ChildItemDef prevChildDef = null;
            foreach (ItemSnapshot itemSnapshot in snapshots)
            {

                index++;
                var restoredChildDef = inst.ManagementService.FindInsertCopyPos(itemSnapshot, true);
                if (restoredChildDef == null || (prevChildDef != null && restoredChildDef.Parent != prevChildDef))
                {
                    // Fails when the first snapshot has no position, or when any snapshot's
                    // position hangs under a different parent definition than the previous one.
                    // Example: A maps to a def with Parent P and B maps to one with Parent Q; B
                    // fails because Q differs from P.
                    if (index == 0 || restoredChildDef != null)
                        return false;
                    // A later snapshot with no position is tolerated only if its cached item lies
                    // under an external or project library and some root child of the project can
                    // accept it.
                    var clipboardItem = ItemInstance.ProjectInstance.TryGetItemByIdFromCache(itemSnapshot.ItemId);
                    if (clipboardItem != null && clipboardItem.FindParent(CommonItems.ExternalOrProjectLibrary, false) != null
                        && ItemInstance.ProjectInstance.RootItem.Childs.Any(rootChild => rootChild.ManagementService.FindInsertCopyPos(itemSnapshot, true) != null))
                        continue;
                    else
                        return false;
                }
                prevChildDef = restoredChildDef.Parent;
            }
            return true;
        }

        /// <summary>
        /// Tries the service's own item first, then falls back to its parent, so pasting on an item
        /// can target the item's own level. A root item's null parent simply yields false.
        /// </summary>
        private bool CanPaste()
        {
            bool result = CanPaste(ItemInstance);

            if (!result)
                result = CanPaste(ItemInstance.Parent);

            return result;
        }

        /// <summary>
        /// Commands not listed fall through to the base service. The listed ones add protection or
        /// clipboard checks first.
        /// </summary>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "ApplicationCommands.Delete":
                    if (!CheckProtections(ItemInstance))
                        return false;
                    return CanDelete();
                case "ApplicationCommands.Paste":
                    if (!CheckProtections(ItemInstance))
                        return false;
                    return CanPaste();
                // Inherited paste needs every user-clipboard snapshot to resolve to a cached item
                // that this item can take as an inherited copy.
                case "PasteInheritedItem":
                    if (!CheckProtections(ItemInstance))
                        return false;

                    if (ItemInstance.ProjectInstance == null)
                        return false;

                    ClipboardService clipboardService = ItemInstance.ProjectInstance.GetService<ClipboardService>();
                    // A missing clipboard service or an empty user clipboard disables the command.
                    if (clipboardService == null || clipboardService.GetSourceItems(ClipboardService.UserClipboardId).Count == 0)
                        return false;

                    foreach (var itemSnapshot in clipboardService.GetSourceItems(ClipboardService.UserClipboardId))
                    {
                        // The lookup may yield null for an uncached item. CanInsertInheratedCopy
                        // rejects null.
                        var item = ItemInstance.ProjectInstance.TryGetItemByIdFromCache(itemSnapshot.ItemId);
                        if (!CanInsertInheratedCopy(item, true))
                            return false;
                    }
                    return true;
                // The parameter is the item being moved. A move needs the item to be copyable,
                // deletable from its current place, not a forbidden group item, and insertable
                // under this item.
                case "MoveItem":
                    return Command.CanExecCommand<ItemInstance>(commandParameter, param =>
                    {
                        if (!param.ManagementService.CanCopyItem)
                            return false;
                        if (!param.ManagementService.CanDelete())
                            return false;
                        if (!Config.CanAddGroupItem && param.ItemType.Is(CommonItems.GroupItem))
                            return false;
                        if (!CanInsertCopy(param, true))
                            return false;
                        return true;
                    });
                // Enabled when this item or any of its parents has an InheritorItemService with an
                // Ancestor set. Unlike most branches, it skips the protection check.
                case "InheritorItemService.RestoreDefaults":
                    foreach (ItemInstance item in (new[] { ItemInstance }).Concat(ItemInstance.ParentsList))
                    {
                        InheritorItemService inheritorService = item.GetService<InheritorItemService>();
                        if (inheritorService != null && inheritorService.Ancestor != null)
                            return true;
                    }
                    return false;
                case "AddItem":
                case "ItemsManagement.AddItemInternal":
                case "ItemsManagement.InsertCondition":
                case "InsertCopy":
                case "InsertConnectedCopy":
                case "InsertInheratedCopy":
                    // All insertion commands share the protection check before the base service
                    // decides.
                    if (!CheckProtections(ItemInstance))
                        return false;
                    return base.CanExecuteCommand(command, commandParameter);

                default:
                    return base.CanExecuteCommand(command, commandParameter);
            }
        }

        /// <summary>
        /// Rejects uncached (null) items. Otherwise requires the normal copy-insert check and then
        /// InheritorItemService's own check for connecting the inserted item to this one.
        /// </summary>
        private bool CanInsertInheratedCopy(ItemInstance item, bool allowAutoItemsCreate = true)
        {
            if (item == null || !ItemInstance.ManagementService.CanInsertCopy(item, allowAutoItemsCreate))
                return false;
            return InheritorItemService.CanConnectInsertedItem(item, ItemInstance, item.ItemType);
        }

        /// <summary>
        /// Root items can never be deleted. The child definition may forbid deletion by parent
        /// control, by the DisableDelete rule, or by MinCount. A read-only filter on an ancestor
        /// blocks deletion as well.
        /// </summary>
        public bool CanDelete()
        {
            if (ItemInstance.Parent == null)
                return false;

            var position = ItemPosition;

            if (position.ItemDef != null && position.ControllingParent != null)
            {
                if (position.ItemDef.ControlledByParent)
                    return false;
                if ((position.ItemDef.Rules & ChildItemDef.ManagementRules.DisableDelete) != 0)
                    return false;
                if (position.ItemDef.MinCount != null)
                {
                    // Counts siblings under the same definition without restoring DefIds. Example:
                    // MinCount 2 with 2 existing children gives 2 <= 2, so delete is refused.
                    var existing = ItemInstance.Parent.ManagementService.GetExistingChilds(position.ItemDef, false);
                    var minCount = (int)position.ItemDef.MinCount.GetValue(ItemInstance);
                    if (existing.Count <= minCount)
                        return false;
                }
            }

            if (IsFilterReadOnly())
                return false;

            return true;
        }

        /// <summary>
        /// Root items are refused, as are items whose child definition carries
        /// DisableChangeAncestor. Everything else is allowed.
        /// </summary>
        public bool CanChangeAncestor()
        {
            if (ItemInstance.Parent == null)
                return false;

            var position = ItemPosition;

            if (position.ItemDef != null && (position.ItemDef.Rules & ChildItemDef.ManagementRules.DisableChangeAncestor) != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Walks from the item up through its parents. The item itself is skipped unless forChilds
        /// is set. The nearest item whose filter defines DefaultReadOnly decides, and the search
        /// stops there: a value equal to true means read-only, anything else means not read-only.
        /// Items with no such setting are passed over.
        /// </summary>
        public bool IsFilterReadOnly(bool forChilds = false)
        {
            for (var item = ItemInstance; item != null; item = item.Parent)
            {
                if (forChilds || item != ItemInstance)
                {
                    if (item.ManagementService.Config != null && item.ManagementService.Config.DefaultFilter != null)
                    {
                        var filter = item.ManagementService.Config.DefaultFilter;
                        if (filter.DefaultReadOnly != null)
                        {
                            if (object.Equals(filter.DefaultReadOnly.GetValue(item), true))
                                return true;
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matches the exact ItemType among the available definitions and throws ArgumentException
        /// when none matches.
        /// </summary>
        public ItemInstance InsertChildDef(ItemType childDefType)
        {
            var childItemDef = GetAvailableChildDefs(true).FirstOrDefault(def => def.ItemType == childDefType);
            if (childItemDef == null)
                throw new ArgumentException($@"{this} : не найдено описание подэлемента с типом {childDefType.DisplayName}");

            return InsertChildDef(childItemDef);
        }

        /// <summary>
        /// Same lookup by RefName, using the default arguments of GetAvailableChildDefs.
        /// </summary>
        public ItemInstance InsertChildDef(string refName)
        {
            var childItemDef = GetAvailableChildDefs().FirstOrDefault(def => def.RefName == refName);
            if (childItemDef == null)
                throw new ArgumentException($@"{this} : не найдено описание подэлемента с refName {refName}");

            return InsertChildDef(childItemDef);
        }

        /// <summary>
        /// Parent-controlled definitions insert a child with no display name or format and a number
        /// base of 1. Other definitions pass their display-name settings. Both pass DefId,
        /// SiblingOrder, InitAction and the definition itself.
        /// </summary>
        public ItemInstance InsertChildDef(ChildItemDef childItemDef)
        {
            var initAction = childItemDef.InitAction;

            ItemInstance inst;
            if (!childItemDef.ControlledByParent)
                inst = InsertChild(childItemDef.ItemType, null, childItemDef.DisplayName, null,
                    childItemDef.DisplayNameFormat, childItemDef.DisplayNameNumberBase, childItemDef.DefId,
                    childItemDef.SiblingOrder, initAction, childItemDef);
            else
                inst = InsertChild(childItemDef.ItemType, null, null, null, null, 1, childItemDef.DefId,
                    childItemDef.SiblingOrder, initAction, childItemDef);

            return inst;
        }

        /// <summary>
        /// Brings item's children in line with childDefs. The flag on the item's own service makes
        /// a nested call for the same item return at once. The finally block resets it even when an
        /// exception escapes.
        /// </summary>
        private void UpdateChilds(ItemInstance item, ChildItemDef childDefs, NotifyLoadItemReason reason)
        {
            if (childDefs == null)
                return;

            if (item.ManagementService._inUpdateChilds)
                return;
            item.ManagementService._inUpdateChilds = true;
            try
            {
                var defIds = new HashSet<int>();
                defIds.Add(0);
                // On a type change, children recorded by RefName in _refNameToChild are re-bound
                // to the new type's definitions.
                if (reason == NotifyLoadItemReason.TypeChanged && _refNameToChild != null)
                {
                    foreach (var nameToChild in _refNameToChild)
                    {
                        var child = nameToChild.Value;
                        var childDef = childDefs.FindChildDefForRefName(nameToChild.Key);
                        //ПЗ Ссылки -> Связи
                        if (childDef == null && nameToChild.Key == "Connections" && item.ItemType.TypeName == "SelbeLia.View.ViewDeclarationUsage")
                        {
                            // For this one view type, the former Connections child maps to
                            // UsageConnections, and its stale RefName property is cleared.
                            childDef = childDefs.FindChildDefForRefName("UsageConnections");
                            //существующие свойства RefName теперь не используются в соответствующем типе
                            if (child.FindProperty(CommonProperties.RefName) != null)
                                child.SetProperty(CommonProperties.RefName, null);
                        }
                        // A child whose RefName has no definition in the new type is deleted if it
                        // has a DefId. A child with DefId 0 is kept and only traced.
                        if (childDef == null)
                        {
                            if (child.ManagementService.DefId != 0)
                                child.ManagementService.Delete(false);
                            else
                                AlvaVio.Library.TimedTrace.WriteTimed($"!!Skipped {child.FullNameWithIdType}");
                        }
                        else
                        {
                            // The DefId is rewritten when the key no longer equals the child's
                            // RefName or the DefIds differ.
                            if (nameToChild.Key != child.RefName || child.ManagementService.DefId != childDef.DefId)
                            {
                                TimedTrace.WriteTimed($"Change DefId {child.FullNameWithIdType} : {child.ManagementService.DefId} -> {childDef.DefId}");
                                child.ManagementService.DefId = childDef.DefId;
                            }
                            if (child.ItemType != childDef.ItemType)
                            {
                                TimedTrace.WriteTimed($"Change type {child.FullNameWithIdType} -> {childDef.ItemType.TypeName}");
                                child.ChangeItemType(childDef.ItemType, true, false);
                            }
                        }
                    }
                    // Clearing the map makes the remapping happen only once per type change.
                    _refNameToChild = null;
                }
                foreach (var childDef in childDefs.ChildItems)
                {
                    // Auto-created definitions are not reconciled here.
                    if (childDef.AutoCreatedLevel > 0)
                        continue;
                    if (childDef.DefId != 0)
                        defIds.Add(childDef.DefId);

                    // On copies, children of definitions with a name scope are renamed so their
                    // names are unique among same-type elements of the scope. The scope is
                    // resolved from this service's item.
                    if (reason == NotifyLoadItemReason.CopyRoot || reason == NotifyLoadItemReason.CopyChild)
                    {
                        if (childDef.DisplayNameScopePath != null)
                        {
                            var parentScope = childDef.DisplayNameScopePath.FindOne(ItemInstance);
                            if (parentScope != null)
                            {
                                var existingDisplayNames = parentScope.GetChildElements(childDef.ItemType, false).ToLookup(it => it.DisplayName, it => (object)it);
                                foreach (var child in item.ManagementService.GetExistingChilds(childDef))
                                {
                                    var newDisplayName = child.DisplayName.
                                        CreateUniqueName(existingDisplayNames, string.Empty, child, false);
                                    if (newDisplayName != child.DisplayName)
                                        child.DisplayName = newDisplayName;
                                }
                            }
                        }
                    }
                    // Counts are enforced only for definitions needing content control or a fixed
                    // count.
                    if (childDef.NeedContentControl || childDef.FixedCount)
                    {
                        // Only an Update allows DefIds to be restored by RefName while collecting
                        // the children.
                        List<ItemInstance> existingChilds = item.ManagementService.GetExistingChilds(childDef, reason == NotifyLoadItemReason.Update);
                        var itemCount = existingChilds.Count;
                        // The target count starts at the existing count, or at InitialCount for
                        // new items. It is then raised to MinCount and capped at MaxCount.
                        // Example: 1 existing child, New, InitialCount 3, MinCount 2, MaxCount 5
                        // gives a target of 3, so 2 children are inserted.
                        if (reason == NotifyLoadItemReason.New && childDef.InitialCount != null)
                            itemCount = (int)childDef.InitialCount.GetValue(ItemInstance);

                        if (childDef.MinCount != null)
                        {
                            var minCount = (int)childDef.MinCount.GetValue(ItemInstance);
                            if (minCount > itemCount)
                                itemCount = minCount;
                        }

                        // Without MaxCount, maxCount equals the existing count, so the following
                        // loop visits every existing child.
                        int? maxCount = existingChilds.Count;
                        if (childDef.MaxCount != null)
                        {
                            maxCount = (int)childDef.MaxCount.GetValue(ItemInstance);

                            // Surplus children are deleted from the end. The list still holds
                            // them, so the next loop stops at maxCount.
                            for (int ind = existingChilds.Count - 1; ind >= maxCount; ind--)
                                existingChilds[ind].ManagementService.Delete(false);

                            if (maxCount < itemCount)
                                itemCount = (int)maxCount;
                        }
                        // CopyRoot becomes CopyChild for descendants. Other reasons pass through
                        // unchanged.
                        NotifyLoadItemReason childsReason = reason == NotifyLoadItemReason.CopyRoot ? NotifyLoadItemReason.CopyChild : reason;
                        for (int ind = 0; ind < Math.Min(existingChilds.Count, maxCount.Value); ind++)
                        {
                            var child = existingChilds[ind];
                            // On Update, the CanChangeType rule retypes children not derived from
                            // the definition's type.
                            if (reason == NotifyLoadItemReason.Update)
                            {
                                if ((childDef.Rules & ChildItemDef.ManagementRules.CanChangeType) != 0
                                    && childDef.ItemType != null && !child.ItemType.Is(childDef.ItemType))
                                    child.ChangeItemType(childDef.ItemType, true, false);
                            }
                            // The child's definition serves as the definition tree for the child's
                            // own children.
                            UpdateChilds(child, childDef, childsReason);
                        }
                        // Missing children are inserted and recursively filled first. Only then
                        // are the definition's properties set and its after-insert action run.
                        for (int ind = existingChilds.Count; ind < itemCount; ind++)
                        {
                            var child = item.ManagementService.InsertChildDef(childDef);
                            UpdateChilds(child, childDef, childsReason);
                            childDef.SetProperties(child);
                            childDef.InitAfterInsertAction(ItemInstance, child);
                        }
                    }
                }
            }
            finally
            {
                item.ManagementService._inUpdateChilds = false;
            }
        }

        /// <summary>
        /// Returns a lazy filter over the current children by DefId.
        /// </summary>
        public IEnumerable<ItemInstance> GetExistingChilds(int defId)
        {
            return ItemInstance.Childs.Where(child => child.ManagementService.DefId == defId);
        }

        /// <summary>
        /// DefRule All returns the Childs collection itself, and SameType filters by exact type.
        /// Otherwise children are matched by DefId.
        /// </summary>
        public List<ItemInstance> GetExistingChilds(ChildItemDef childItemDef, bool allowRestoreDefId = false)
        {
            if (childItemDef.DefRule == ChildItemDef.DefRuleType.All)
                return ItemInstance.Childs;
            if (childItemDef.DefRule == ChildItemDef.DefRuleType.SameType)
                return ItemInstance.Childs.Where(child => child.ItemType == childItemDef.ItemType).ToList();

            var defId = childItemDef.DefId;
            var existingList = ItemInstance.Childs.Where(child => child.ManagementService.DefId == defId);
            var existing = existingList.ToList();
            // Restoration applies only when nothing matches a non-zero DefId and the definition
            // has a RefName. Exactly one child must carry that RefName, and the two parameter
            // RefNames are excluded. Example: DefId 7, RefName X, one child X with DefId 3; that
            // child's DefId becomes 7.
            if (allowRestoreDefId && existing.Count == 0 && defId != 0 && !String.IsNullOrEmpty(childItemDef.RefName))
            {
                var refName = childItemDef.RefName;
                var anyRefNameItems = ItemInstance.FindChildsByRefName(refName, false).ToList();
                if (anyRefNameItems.Count == 1 && refName != "ReferenceParameter" && refName != "OutReferenceParameter")
                {
                    foreach (var item in anyRefNameItems)
                    {
                        TimedTrace.WriteTimed("!!!Восстановление DefId ({0} -> {1}) по RefName ({2}) у {3}", item.ManagementService.DefId, defId, refName, item);
                        item.ManagementService.DefId = defId;
                        existing.Add(item);
                    }
                }
            }
            return existing;
        }

        /// <summary>
        /// Uses the source's type and configured name format, with the link type from the new
        /// item's InheritorItemService and no DefId or init action.
        /// </summary>
        public ItemInstance InsertInheritedCopy(ItemInstance source)
        {
            return InsertInheritedCopy(source, source.ItemType, null, source.ManagementService.Config.DisplayNameFormat, null, null);
        }

        public ItemInstance InsertInheritedCopy(ItemInstance source,
                                                ItemType targetType,
                                                LinkType linkToAncestor,
                                                string displayNameFormat,
                                                int? defId,
                                                Action<ItemInstance, ItemInstance> initAction,
                                                LinkDirection linkDirection = LinkDirection.Forward,
                                                string displayName = null)
        {
            // Loads the source with all children and references before copying.
            ProjectInstance.RequestItems(new[] { source }, ItemReaderRequestFollowLinks.AllChildsWithReferences, true, true, null);

            // Everything below is one undoable transaction. Commit is reached only if no exception
            // escapes.
            using (var transaction = ItemInstance.ActionManager.CreateTransaction(Resources.ItemsManagementService_ExecuteCommand_Вставка_экземпляра))
            {
                var newItem = ProjectInstance.ManagementService.CreateItem(targetType);
                // Without an explicit link type, the new item's own ancestor link is used. If none
                // exists, inheritance is unsupported for the type and an InvalidOperationException
                // is thrown.
                if (linkToAncestor == null)
                    linkToAncestor = newItem.GetService<InheritorItemService>().LinkToAncestor;
                if (linkToAncestor == null)
                    throw new InvalidOperationException(Resources.ItemsManagementService_InsertInheritedCopy_Наследование_не_поддерживается_для_ + targetType.DisplayName);

                // A DefId of 0 is treated the same as none.
                if (defId != null && defId != 0)
                    newItem.SetProperty(CommonProperties.DefId, defId);

                if (initAction != null)
                    initAction(ItemInstance, newItem);

                // The explicit display name wins over the source's name. The result is corrected
                // by this item and then formatted.
                SetNewItemName(newItem, ItemInstance.CorrectDisplayName(displayName ?? source.DisplayName), displayNameFormat);

                // CommonLinks.Null means no ancestor link. Forward links the new item to the
                // source; any other direction reverses the ends.
                if (linkToAncestor != CommonLinks.Null)
                    ProjectInstance.ManagementService.AddLink(linkToAncestor,
                        linkDirection == LinkDirection.Forward ? newItem : source,
                        linkDirection == LinkDirection.Forward ? source : newItem);

                //Добавляем после создания наследственных связей, чтобы оповещения в обработчиках
                //о добавлении нового элемента приходили только после добавления всех служебных связей.
                SetChildSiblingIndex(newItem, null, source.ManagementService.SiblingOrder);
                ProjectInstance.ManagementService.AddLink(CommonLinks.Own, ItemInstance, newItem);
                // Sibling indexes are checked only after the Own link has attached the new item.
                CheckSiblingIndexes();

                // Raises load notifications over the new subtree: CopyRoot for the new item and
                // CopyChild for each descendant.
                newItem.NavigateChilds(item => item.OnLoaded(item == newItem ? NotifyLoadItemReason.CopyRoot : NotifyLoadItemReason.CopyChild), true, false);
                transaction.Commit(String.Format(Resources.ItemsManagementService_InsertInheritedCopy_Вставить__0__в__1_, newItem.DisplayName, ItemInstance.FullName));
                return newItem;
            }
        }

        /// <summary>
        /// Assigned with = rather than +=, so at most one handler is held here. It is set only
        /// around the InsertCopy call in InsertConnectedCopy.
        /// </summary>
        private event CopyImplementationInsertedEventHandler CopyImplementationInserted;

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Adjusts a freshly inserted copy. It drops reference, scheme and value read/write links
        /// from the copy. For attribute sources it then gives the copy the complementary access and
        /// links copy and source.
        /// </summary>
        private void CorrectRWAccess(CopyImplementationInsertedArgs args)
        {
            ItemInstance source = args.source;
            if (source == null)
                return;
            ItemInstance copy = args.copy;
            if (copy == null)
                return;

            LinksManagementService linkService = copy.GetService<LinksManagementService>();
            if (linkService != null)
            {
                // The links are copied to an array first, because deleting links changes the
                // copy's Links collection.
                foreach (LinkInstance link in copy.Links.ToArray())
                {
                    if (link.LinkType == CommonLinks.Reference
                        //scheme
                        || link.LinkType.TypeName == "Scheme.InLink" || link.LinkType.TypeName == "Scheme.OutLink"
                        //View
                        || link.LinkType.TypeName == "SelbeLia.ReadValue" || link.LinkType.TypeName == "SelbeLia.WriteValue")
                    {
                        // The opposite end and the direction are both computed relative to the
                        // copy, whichever end it occupies.
                        linkService.DeleteLink(link.LinkType, (link.Source != copy ? link.Source : link.Target), link.GetDirection((link.Source != copy ? link.Target : link.Source)));
                    }
                }
            }

            // Only SelbeLia.Attribute sources get the access changes below.
            if (source.ItemType.TypeName != "SelbeLia.Attribute")
                return;

            var access = source.GetPropertyValue<RWAccessTypes>(CommonProperties.RWAccessType);
            // Default access on the source makes the copy a writer linked to the source. A writer
            // source makes the copy a reader, with the source linking to it. Any other access
            // leaves the copy's access unchanged and just links the copy to the source.
            if (access == default(RWAccessTypes))
            {
                copy.SetProperty(CommonProperties.RWAccessType, RWAccessTypes.Write);
                if (linkService != null)
                    linkService.ExecuteCommand("LinksManagement.SetLink", source);
            }
            else if (access == RWAccessTypes.Write)
            {
                copy.SetProperty(CommonProperties.RWAccessType, RWAccessTypes.Read);
                var sourceService = source.GetService<LinksManagementService>();
                if (sourceService != null)
                    sourceService.ExecuteCommand("LinksManagement.SetLink", copy);
            }
            else if (linkService != null)
                linkService.ExecuteCommand("LinksManagement.SetLink", source);
        }
        /// <summary>
        /// A null or empty source array returns null rather than an empty array.
        /// </summary>
        public ItemInstance[] InsertConnectedCopy(ItemInstance[] source)
        {
            if (source == null || source.Length == 0) return null;

            // The handler is set just before InsertCopy and cleared right after it.
            CopyImplementationInserted = CorrectRWAccess;
            ItemInstance[] result = InsertCopy(source, true);
            CopyImplementationInserted = null;
            return result;
        }

        /// <summary>
        /// Wraps a single source into an array and returns the first inserted copy.
        /// </summary>
        public ItemInstance InsertCopy(ItemInstance source, bool correctName,
                                       Func<ItemInstance, ItemInstance> externalItemResolver = null, ItemType newType = null)
        {
            return InsertCopy(new[] { source }, correctName, externalItemResolver, null, true, newType)[0];
        }
    }
}
