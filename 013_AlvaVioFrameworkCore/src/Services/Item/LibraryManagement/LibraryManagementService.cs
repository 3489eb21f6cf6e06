/*
 * Lets an item act as a library. When items are dragged over it or over one of its children, it
 * offers a Library.MoveToLibrary drop command. Executing that command copies the items into the
 * library through the temporary clipboard inside one transaction. FindMoveToLibraryPos is the one
 * eligibility test, used by the drag handler, by CanExecuteCommand and by MoveToLibrary. After the
 * paste, each source item is retyped, replaced by an item built from its library copy with its
 * links moved, or left as it is. Where it has an inheritor service, it is then linked to its copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Library;
using ItemType = AlvaVio.Framework.Core.DataModel.Types.ItemType;

namespace AlvaVio.Framework.Core.Services.Item.LibraryManagement
{
    [ServiceDefinition(typeof(LibraryManagementServiceConfig), LoadOrder = 50)]
    [global::System.ComponentModel.DisplayName("Управление библиотекой")]
    public class LibraryManagementService : ItemService, IDisposable
    {
        /// <summary>
        /// Removing each handler before adding it keeps it from being attached twice when the
        /// instance is attached again.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            DropTargetService dropTargetService = Instance.DropTargetService;
            if (dropTargetService != null)
            {
                dropTargetService.DragOver -= OnDragOver;
                dropTargetService.DragOver += OnDragOver;
                dropTargetService.ChildDragOver -= OnChildDragOver;
                dropTargetService.ChildDragOver += OnChildDragOver;
            }
        }

        /// <summary>
        /// A drag over any child is handled exactly like a drag over this item, with the same
        /// DragEventArgs.
        /// </summary>
        private void OnChildDragOver(object sender, DragEventArgs e)
        {
            OnDragOver(sender, e);
        }

        /// <summary>
        /// Offers the move only when every dragged item passes FindMoveToLibraryPos against e.Item;
        /// one failing item means nothing is offered. Copy is OR-ed into Effects, so effects set by
        /// other handlers are kept. The command is appended with this service as Processor.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            ItemInstance[] dragItems = e.Data;
            // With no dragged items or no target item there is nothing to place.
            if (dragItems == null || dragItems.Length == 0 || e.Item == null)
                return;

            bool b = true;
            foreach (ItemInstance item in dragItems)
                if (FindMoveToLibraryPos(e.Item, item) == null)
                {
                    b = false;
                    break;
                }

            if (b)
            {
                // If the command cannot be found, no effect or command is added even though the
                // items qualify.
                Command moveToLibraryCommand = FindCommand("Library.MoveToLibrary");
                if (moveToLibraryCommand != null)
                {
                    e.Effects |= DragDropEffects.Copy;
                    MoveToLibraryCommandParameter p = new MoveToLibraryCommandParameter
                                                            {
                                                                GroupItem = e.Item,
                                                                Items = e.Data,
                                                            };
                    e.Commands.Add(new DropCommand { Command = moveToLibraryCommand, Parameter = p, Processor = this });
                }
            }
        }

        /// <summary>
        /// Returns the position under hostItem where item would be inserted, or null when it may
        /// not be moved. Items that cannot be deleted are refused, and so are items whose type
        /// appears among the excluded ancestor types.
        /// </summary>
        private ChildItemDef FindMoveToLibraryPos(ItemInstance hostItem, ItemInstance item)
        {
            // A null host falls back to this service's own item, as in MoveToLibrary.
            if (hostItem == null)
                hostItem = ItemInstance;

            //если элемент нельзя удалить (или по его сорсу), ...
            if (!item.ManagementService.CanDelete())
                return null;

            // When the config gives no library type, or gives the item's own type, an item already
            // below this service's item (not hostItem) is refused. For example, a Replacement
            // whose LibraryType equals the item's type counts as no retyping.
            ItemType newLibraryType = Config.FindReplacement(item.ItemType)?.LibraryType;
            if (newLibraryType == null || newLibraryType == item.ItemType)
                if (ItemInstance.IsChild(item))
                    return null;


            // Only an InheritorItemService whose LinkToAncestor is the Inherit link leads to a
            // copy position. Any other item needs a library type and gets that type's insert
            // position, or null when there is no library type.
            if (!(item.GetService<InheritorItemService>() is InheritorItemService inheritorService) || inheritorService.LinkToAncestor != CommonLinks.Inherit)
            {
                //если нет возможности унаследоваться и нет замены - отказ
                return newLibraryType == null ? null : hostItem.ManagementService.FindInsertItemPos(newLibraryType);
            }

            //ваще должен быть один, но....
            if (inheritorService.Config.AncestorTypes != null && inheritorService.Config.AncestorTypes.All(type => !item.ItemType.Is(type)))
                return null;

            // Reached only when the config lists no ancestor types, or the item's type Is one of
            // them.
            return hostItem.ManagementService.FindInsertCopyPos(item, false);
        }

        /// <summary>
        /// Uses the same per-item test as the drag handler, but an empty item list gives false.
        /// Other commands go to the base class.
        /// </summary>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            if (command == "Library.MoveToLibrary" && commandParameter is MoveToLibraryCommandParameter parameter)
            {
                if (parameter.Items.Length == 0)
                    return false;
                foreach (ItemInstance item in parameter.Items)
                    if (FindMoveToLibraryPos(parameter.GroupItem, item) == null)
                        return false;
                return true;
            }
            else
            {
                return base.CanExecuteCommand(command, commandParameter);
            }
        }


        /// <summary>
        /// Runs the move inside a one-step long operation created through the project's UI service.
        /// It returns the created library items, or null when a BeforeMoveToLibrary handler
        /// cancels. Any other command returns null without calling the base class.
        /// </summary>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            if (command == "Library.MoveToLibrary" && commandParameter is MoveToLibraryCommandParameter parameter)
            {
                var uiService = ProjectInstance.GetService<Project.IUIService>();
                using (ILongOperation lo = uiService.CreateLongOperation("Помещение элементов в библиотеку", 1))
                {
                    MoveToLibraryCommandParameter p = (MoveToLibraryCommandParameter)commandParameter;
                    return MoveToLibrary(p.GroupItem, p.Items, lo);
                }
            }
            return null;
        }

        /// <summary>
        /// Config свойство.
        /// </summary>
        public LibraryManagementServiceConfig Config => (LibraryManagementServiceConfig)ServiceConfig;


        /// <summary>
        /// In order, the steps are: notify the source items, copy the eligible roots to the
        /// temporary clipboard, and paste them under their target parents with types swapped per
        /// config. Then it rewrites the items around replaced sources, notifies the pasted items,
        /// and relinks inheritors to their copies. Later steps pair results[i] with items[i] by
        /// position.
        /// </summary>
        private ItemInstance[] MoveToLibrary(ItemInstance hostItem, ItemInstance[] aSourceItems, ILongOperation rootLongOperation = null)
        {
            if (hostItem == null)
                hostItem = ItemInstance;


            // Reserves seven progress steps, nested in rootLongOperation when one is given.
            using (var longOperation = LongOperationsHelper.StartNestedOrStub(rootLongOperation, 7))
            {
                longOperation.Tick("открытие транзакции");

                // GetRootItems reduces the selection before the eligibility filter. The
                // notification loop below still walks every item in aSourceItems, filtered or not.
                ItemInstance[] items = ItemServiceHlp.GetRootItems(aSourceItems).Where(item => FindMoveToLibraryPos(hostItem, item) != null).ToArray();
                LinkType[] allowedExternalLinkTypes = Config.AllowedExternalLinkTypes;

                // The transaction name lists the quoted full names of the filtered items and the
                // display name of this service's item.
                string transactionName = string.Format(Properties.Resources.LibraryManagementService_MoveToLibrary_Помещение__0__в_библиотеку__1_, CollectionUtils.GetArrayString(items.Select(item => "'" + item.FullName + "'")), ItemInstance.DisplayName);
                using (var transaction = ItemInstance.ActionManager.CreateTransaction(transactionName))
                {
                    // Handlers of both the before and the after notification receive this same
                    // list, so entries added before the move are visible after it.
                    var noInheritancePropertiesInfo = new List<Tuple<string, string>>(); // пары Item.FullName - PropName значения свойств которых не надо восстанавливать при очеловечивании
                    longOperation.DisplayText("предварительная инкапсуляция");

                    foreach (ItemInstance item in aSourceItems)
                    {
                        //кричим, что элемент будет перемещен в библиотеку
                        var ee = new NotifyItemChangedEventEventArgs(item, NotifyItemChangedAction.BeforeMoveToLibrary) { Parameter = noInheritancePropertiesInfo }; //  <=== параметр сообщения передается через обработчик самостоятельно
                        item.InvokeItemChanged(ee);
                        // A single cancellation rolls the transaction back and returns null before
                        // anything is copied.
                        if (ee.Cancel)
                        {
                            longOperation.Tick("завершение операции");
                            transaction.Rollback();
                            longOperation.Tick(1, false);
                            return null;
                        }
                    }

                    //отключается возможность удалять библиотечные связи
                    ProjectInstance.ActionManager.ExecutionContext.Flags |= ExecutionContextFlags.DisableCascadeLinkItemDeleting;

                    // Items go to ClipboardService.TempClipboardId, and the snapshot of that copy
                    // is edited before it is pasted.
                    longOperation.Tick("Копирование элементов в буфер обмена");
                    ClipboardService clipboardService = ProjectInstance.GetService<ClipboardService>();
                    clipboardService.CopyToClipboard(items, ClipboardService.TempClipboardId);

                    ItemsSnapshot snap = clipboardService.GetClipboardSnapshot(ClipboardService.TempClipboardId);
                    var aTargetParents = new ItemInstance[items.Length];
                    var aReplacements = new LibraryManagementServiceConfig.Replacement[items.Length];

                    // For each item, the target parent comes from its insertion position and is
                    // created if needed. Where a replacement names a library type, the snapshot
                    // root at the same index is retyped, so the pasted copy gets the library type
                    // while the source keeps its own.
                    for (int i = 0; i < items.Length; i++)
                    {
                        ItemInstance item = items[i];
                        aTargetParents[i] = hostItem.ManagementService.GetOrCreateParent(FindMoveToLibraryPos(hostItem, item));

                        LibraryManagementServiceConfig.Replacement rep = Config.FindReplacement(item.ItemType);
                        aReplacements[i] = rep;
                        if (rep?.LibraryType != null)
                            snap.RootSnapshots[i].ItemType = rep.LibraryType;
                    }
                    // Decides for each copied link whether it may keep pointing at an existing
                    // project item. Only forward links whose type is in AllowedExternalLinkTypes
                    // resolve by id, so a null list allows none.
                    snap.ExternalItemResolver = (long itemId, LinkType linkType, LinkDirection linkDirection) =>
                    {
                        //если не для всех связей разрешаем выбирать внешний элемент, возвращаем null - элемент будет очеловечен
                        //если это связь "на элемент" или элемент не разрешен
                        if (allowedExternalLinkTypes == null || linkDirection != LinkDirection.Forward || !allowedExternalLinkTypes.Contains(linkType))
                            return null;

                        return ProjectInstance.ItemById(itemId);
                    };


                    longOperation.Tick("Вставка элементов из буфера обмена");
                    // One paste covers all items; results[i] is then treated as the copy of
                    // items[i].
                    ItemInstance[] results = clipboardService.PasteFromClipboard(aTargetParents, ClipboardService.TempClipboardId, 1, actionType: ClipboardActionType.Paste);

                    //заменяем связи заменяемых, прочищаем
                    longOperation.Tick("Проход по связям");

                    for (int i = 0; i < items.Length; i++)
                    {
                        ItemInstance sourceItem = items[i];
                        ItemInstance libItem = results[i];

                        // Connections in the copy that lost an end are removed before anything
                        // else.
                        RemoveBrokenConnections(libItem);

                        // The source changes whenever a replacement exists whose LibraryType
                        // differs from the source's type; a null LibraryType also counts as
                        // different. With NewType set, the source is retyped in place and cleaned.
                        // Otherwise it is swapped for a new item made from the library copy.
                        if (aReplacements[i] != null && aReplacements[i].LibraryType != sourceItem.ItemType)
                        {
                            if (aReplacements[i].NewType != null)
                            {
                                sourceItem.ChangeItemType(aReplacements[i].NewType, true);
                                RemoveBrokenConnections(sourceItem);
                            }
                            else
                            {
                                // Remembers the child after the source so the new item can be
                                // ordered against it; a last child has none.
                                ItemInstance parentItem = sourceItem.Parent;
                                int siblingIndex = sourceItem.SiblingIndex;
                                ItemInstance nextSibling = null;
                                if (siblingIndex < parentItem.OrderedChilds.Count - 1)
                                    nextSibling = parentItem.OrderedChilds[siblingIndex + 1];

                                try
                                {
                                    // The counter is raised around the removal of the own link and
                                    // lowered in finally, so it returns to its old value even if
                                    // DeleteLink throws.
                                    parentItem.ManagementService._lockDelete++;
                                    ProjectInstance.DeleteLink(CommonLinks.Own, parentItem, sourceItem, false);
                                }
                                finally
                                {
                                    parentItem.ManagementService._lockDelete--;
                                }

                                // The new item is created from libItem under the old parent and
                                // takes the library copy's display name.
                                ItemInstance newRelation = parentItem.ManagementService.InsertByCondition(libItem);
                                newRelation.DisplayName = libItem.DisplayName;

                                // Reorders the new item against the child that followed the
                                // source. When the source was last, no reorder is done.
                                if (nextSibling != null)
                                    newRelation.ManagementService.ChangeItemOrder(nextSibling, true);

                                // For every descendant of the new item, the old source child that
                                // FindSameChildByRefName matches to it has its non-own links moved
                                // onto that descendant.
                                foreach (ItemInstance currLibChild in newRelation.GetAllChilds(false, true))
                                {
                                    ItemInstance oldChild = newRelation.FindSameChildByRefName(sourceItem, currLibChild, false);
                                    if (oldChild == null)
                                        continue;

                                    // ToList copies the links because the loop deletes them.
                                    foreach (LinkInstance link in oldChild.LinksExceptOwn.ToList())
                                    {
                                        ItemInstance otherItem = link.GetOtherItem(oldChild);

                                        // Links within the source subtree are rebuilt only when
                                        // they go through a virtual item outside the source. The
                                        // other end must also have no match in the new item while
                                        // its parent does. When the parent is named Connections,
                                        // the UsageConnections child of the grandparent's match is
                                        // used instead.
                                        if (sourceItem.IsChild(otherItem))
                                        {
                                            if (!(link.VirtualItem != null && !sourceItem.IsChild(link.VirtualItem)))
                                                continue;

                                            ItemInstance virtualItem = sourceItem.FindSameChildByRefName(newRelation, otherItem, false);
                                            ItemInstance virtualItemParent = sourceItem.FindSameChildByRefName(newRelation, otherItem.Parent, false);
                                            if ((virtualItemParent == null) && (otherItem.Parent.RefName == "Connections"))
                                            {
                                                virtualItemParent = sourceItem.FindSameChildByRefName(newRelation, otherItem.Parent.Parent, false)?.FindChildByRefName("UsageConnections");
                                            }

                                            if (virtualItem != null || virtualItemParent == null)
                                                continue;

                                            {
                                                // The old link is deleted and re-created as a link
                                                // item under virtualItemParent, joining currLibChild
                                                // and the virtual item. Each end keeps the link type
                                                // it had on its side.
                                                ProjectInstance.DeleteLink(link.LinkType, link.Source, link.Target, true, true);
                                                ItemInstance source = (link.Source == oldChild) ? currLibChild : link.VirtualItem,
                                                           target = (link.Source != oldChild) ? currLibChild : link.VirtualItem;
                                                LinkType sourceLinkType = (link.Source == oldChild) ? link.LinkType : link.VirtualItemOtherLinkType,
                                                         targetLinkType = (link.Source != oldChild) ? link.LinkType : link.VirtualItemOtherLinkType;

                                                ProjectInstance.ManagementService.AddLinkAsItemInstance(virtualItemParent, otherItem.ItemType, sourceLinkType, targetLinkType, source, target);
                                            }
                                        }
                                        else
                                        {
                                            // Links leaving the source subtree are moved:
                                            // whichever end was oldChild becomes currLibChild. The
                                            // link is added again only if source does not already
                                            // reach target by that type, which avoids duplicates.
                                            ProjectInstance.DeleteLink(link.LinkType, link.Source, link.Target, true, true);

                                            ItemInstance source = (link.Source == oldChild) ? currLibChild : link.Source,
                                                target = (link.Target == oldChild) ? currLibChild : link.Target;

                                            if (!source.FollowLink(linkType: link.LinkType, direction: LinkDirection.Forward).Contains(target))
                                                ProjectInstance.AddLink(link.LinkType, source, target, false, true, newRelation, null, null, null, false);
                                        }
                                    }
                                }

                                // The source is deleted after its links are moved. The continue
                                // skips the RefName step, which applies only to sources that stay.
                                sourceItem.ManagementService.Delete(false);
                                continue;
                            }
                        }

                        // For a source that stays, every descendant that lacks a stored RefName
                        // property gets one holding the RefName it currently reports.
                        foreach (ItemInstance libSubChild in sourceItem.GetAllChilds(includeThis: false))
                        {
                            if (libSubChild.FindProperty(CommonProperties.RefName) == null)
                                libSubChild.SetProperty(CommonProperties.RefName, libSubChild.RefName);
                        }
                    }

                    //постинкапсуляция
                    longOperation.Tick("постинкапсуляция");

                    // AfterMoveToLibrary is sent only when some BeforeMoveToLibrary handler put
                    // entries in the shared list.
                    if (noInheritancePropertiesInfo.Count > 0)
                    {
                        //восстановление значений свойств при наследовании (у тех, с которых восстановлено наследование)
                        for (int i = 0; i < results.Length; i++)
                        {
                            var e = new NotifyItemChangedEventEventArgs(results[i], NotifyItemChangedAction.AfterMoveToLibrary) { Parameter = noInheritancePropertiesInfo };  //  <=== параметр сообщения передается через обработчик самостоятельно
                            results[i].InvokeItemChanged(e);
                        }
                    }

                    //замена связи связи 
                    for (int i = 0; i < items.Length; i++)
                    {
                        ItemInstance sourceItem = items[i];
                        ItemInstance result = results[i];

                        // Sources deleted in the replacement branch are skipped.
                        if (sourceItem.Disposed)
                            continue;


                        // For an inheritor, the first ancestor link found is removed and replaced
                        // by one pointing at the library copy. RestoreInheritedProperties is then
                        // given the source and the copy.
                        InheritorItemService inheritorService = sourceItem.GetService<InheritorItemService>();
                        if (inheritorService != null)
                        {
                            //нужно удалить связь наследования, у остальных его не надо удалять
                            ItemInstance ancestor = sourceItem.FollowLink(inheritorService.LinkToAncestor).FirstOrDefault();
                            // 'ancestor' can be null - this is not error (inheritor VARIABLE from source)
                            if (ancestor != null)
                                ProjectInstance.DeleteLink(inheritorService.LinkToAncestor, sourceItem, ancestor, false, true);
                            ProjectInstance.AddLink(inheritorService.LinkToAncestor, sourceItem, result, false, true, null, null, null, null, false);
                            inheritorService.RestoreInheritedProperties(sourceItem, result);
                        }
                    }

                    longOperation.Tick("завершение операции");
                    // Reaching this point commits every step as one transaction and returns the
                    // copies.
                    transaction.Commit();
                    longOperation.Tick(1, false);
                    return results;
                }
            }
        }

        /// <summary>
        /// Deletes connection children of the type "SelbeLia.View.Connection" that lack a
        /// backward link or a forward link. They are gathered first so the child list is not
        /// changed while it is being read.
        /// </summary>
        private static void RemoveBrokenConnections(ItemInstance libItem)
        {
            var deleteItems = new List<ItemInstance>();
            foreach (ItemInstance libChild in libItem.GetAllChilds(includeThis: false))
                if (libChild.ItemType.TypeName == "SelbeLia.View.Connection")
                {
                    // Only the first link in each direction is looked at; one link per direction
                    // is enough to keep the connection.
                    LinkInstance backwardLink = libChild.LinksExceptOwn.FirstOrDefault(link => link.GetDirection(libChild) == LinkDirection.Backward);
                    LinkInstance forwardLink = libChild.LinksExceptOwn.FirstOrDefault(link => link.GetDirection(libChild) == LinkDirection.Forward);

                    if (backwardLink == null || forwardLink == null)
                        deleteItems.Add(libChild);
                }

            foreach (ItemInstance deleteItem in deleteItems)
                deleteItem.ManagementService.Delete(false);
        }

        #region IDisposable Members

        /// <summary>
        /// Detaches the two drag handlers added in OnInstanceAttached; nothing happens when no
        /// instance is attached.
        /// </summary>
        public void Dispose()
        {

            if (Instance != null)
            {
                DropTargetService dropTargetService = Instance.DropTargetService;
                if (dropTargetService != null)
                {
                    dropTargetService.DragOver -= OnDragOver;
                    dropTargetService.ChildDragOver -= OnChildDragOver;
                }
            }
        }

        #endregion
    }
}
