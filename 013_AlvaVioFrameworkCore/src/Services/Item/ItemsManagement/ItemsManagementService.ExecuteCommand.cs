/*
 * Runs named commands on the item that owns this service: adding, moving, copying, inherited
 * copying, deleting, pasting, inserting by condition, setting links and restoring defaults. Most
 * changing branches first call CheckProtections, which walks up the parent chain and refuses when
 * any item on it has a password. They then do their work inside an undo/redo transaction, opened
 * either directly or through Command.ExecCommand. GetOrCreateParent finds or creates the
 * intermediate parents a child definition needs, and the add, auto-insert, inherited-copy, move
 * and paste paths go through it. InsertByCondition converts source items recursively and rebuilds
 * their group paths under this item.
 */
using WcfDataTransfer = AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using AlvaVio.Library.Collections;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
    public partial class ItemsManagementService : ItemService, INotifyPropertyChanged
    {
        /// <summary>
        /// Pastes the clipboard contents under inst count times and returns the inserted items. It
        /// returns null when the parameter is not an integer and an empty array when the clipboard
        /// reports an error. The parameter is parsed through ToString, so "3" and a boxed 3 both
        /// give a count of 3, and a null parameter leaves the count at 1.
        /// </summary>
        private static object Paste(ItemInstance inst, object commandParameter)
        {
            int count = 1;
            if (commandParameter != null)
            {
                int c;
                if (int.TryParse(commandParameter.ToString(), out c))
                {
                    count = c;
                }
                else
                {
                    return null;
                }
            }
            var clipboard = inst.ProjectInstance.GetService<ClipboardService>();

            List<ItemSnapshot> itemSnapshots;
            ItemsSnapshot wcfSnapshot;
            bool restorePathID = true;
            // Snapshots from another project arrive over WCF. A result of not-initialized, failure
            // or local data falls back to the local user clipboard. Only data taken from the other
            // project turns restorePathID off, and that flag is passed as the last argument to
            // PasteFromClipboard.
            WcfDataTransfer.WcfResult loadResult = clipboard.Wcf.TryGetDataFromOtherProject(out wcfSnapshot);
            if (loadResult == WcfDataTransfer.WcfResult.WcfManagerNotInitialized || loadResult == WcfDataTransfer.WcfResult.Failure || // для этих случаев
                loadResult == WcfDataTransfer.WcfResult.LocalData)
            {
                itemSnapshots = clipboard.GetSourceItems(ClipboardService.UserClipboardId);
            }
            else
            {
                itemSnapshots = wcfSnapshot.RootSnapshots;
                restorePathID = false;
            }

            // Holds one target parent per snapshot at the same index as itemSnapshots, so
            // PasteFromClipboard can pair each snapshot with its parent.
            var insertProfiles = new ItemInstance[itemSnapshots.Count];

            bool isError;
            ItemInstance[] list;
            // Resolving parents and inserting the items happen inside one transaction, which ends
            // either in a single commit or in a rollback.
            using (var transaction = inst.ProjectInstance.ActionManager.CreateTransaction(Resources.ClipboardService_PasteFromClipboard_Вставка_из_буфера, true))
            {
                // Определим профили для вставки элементов
                int i = 0;
                while (i < itemSnapshots.Count)
                {
                    // The boolean argument is false only for the first snapshot (i == 0) and true
                    // for every later one.
                    insertProfiles[i] = inst.ManagementService.GetOrCreateParent(itemSnapshots[i], i > 0);

                    if (insertProfiles[i] == null)
                    {
                        // When inst yields no parent, each child of the project root is tried in
                        // order with the flag set to true, and the first non-null result is used.
                        // FirstOrDefault runs the lambda before i++, so the captured i still reads
                        // the current index.
                        insertProfiles[i] = inst.ProjectInstance.RootItem.Childs.Select(rootChild => rootChild.ManagementService.GetOrCreateParent(itemSnapshots[i], true)).FirstOrDefault(parent => parent != null);
                    }

                    if (insertProfiles[i] == null)
                    {
                        // If neither inst nor any root child gives a parent, the exception leaves
                        // the using block without reaching Commit.
                        throw new InvalidOperationException();
                    }
                    i++;
                }

                list = clipboard.PasteFromClipboard(out isError, insertProfiles, ClipboardService.UserClipboardId, count, ClipboardActionType.Paste, null, false, true, restorePathID);
                if (!isError)
                {
                    // The commit label names the pasted elements and the full name of inst.
                    transaction.Commit(string.Format(Resources.ClipboardService_PasteFromClipboard_Вставить___0___из_буфера_в___1__, ActionManager.GetElementsString(list), inst.FullName));
                }
                else
                {
                    transaction.Rollback();
                    // A failed paste returns an empty array, which differs from the null returned
                    // for a non-numeric parameter.
                    return new ItemInstance[0];
                }
            }

            return list;
        }

        /// <summary>
        /// Returns false when inst or any of its ancestors has a non-empty Password property, and
        /// true otherwise, including when inst is null. Example: a child whose grandparent has
        /// password "x" recurses from child to parent to grandparent and returns false there. The
        /// recursion stops at the root, whose Parent is null.
        /// </summary>
        public static bool CheckProtections(ItemInstance inst)
        {
            if (inst == null) return true;
            var password = inst.GetPropertyValue<string>(CommonProperties.Password);
            if (!string.IsNullOrEmpty(password))
            {
                return false;
            }

            return inst.Parent == null || CheckProtections(inst.Parent);
        }

        /// <summary>
        /// Runs the named command on this service's item, and unknown names go to the base service.
        /// Most branches return at once. Only the add branch stores retValue and breaks out of the
        /// switch to reach the final return.
        /// </summary>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            object retValue;
            switch (command)
            {
                case "AddItem":
                case "ItemsManagement.AddItemInternal":
                    {
                        // A protected item or ancestor blocks the add, and null signals that
                        // nothing was done.
                        if (!CheckProtections(ItemInstance))
                            return null;

                        // ItemPositionForChildItems supplies two things: the definition whose
                        // ChildItems the parameter is checked against, and the controlling parent
                        // used in the permission check.
                        var itempos = ItemPositionForChildItems;

                        // нет дочерних президуумов => не добавишь
                        if (itempos.ItemDef == null || itempos.ItemDef.ChildItems == null)
                            return null;

                        // The parameter may be a ChildItemDef or a string matched against RefName
                        // among the position's child definitions. Any other type, or a name with
                        // no match, returns null.
                        var childItemDef = commandParameter as ChildItemDef;
                        if (childItemDef == null)
                        {
                            // refName
                            var refName = commandParameter as string;
                            if (refName != null)
                                childItemDef = itempos.ItemDef.ChildItems.FirstOrDefault(itemDef => itemDef.RefName == refName);
                        }

                        if (childItemDef == null)
                            return null;

                        // Creating the intermediate parents and inserting the child share this one
                        // transaction.
                        using (var t = ItemInstance.ActionManager.CreateTransaction(Resources.ItemsManagementService_InsertCopy_Вставка_))
                        {
                            var parentInstance = GetOrCreateParent(childItemDef);
                            // Only "AddItem" asks CanInsertNewItem, and the internal command name
                            // always inserts. On refusal, the break leaves the using block without
                            // calling Commit.
                            if (command == "AddItem" && !parentInstance.ManagementService.CanInsertNewItem(itempos.ControllingParent, childItemDef))
                            {
                                retValue = null;
                                break;
                            }

                            var result = parentInstance.ManagementService.InsertChildDef(childItemDef);
                            // The commit label is the resource text followed by the new child's
                            // full name.
                            t.Commit(Resources.ItemsManagementService_InsertChild_Добавить_ + result.FullName);
                            retValue = result;
                        }
                        break;
                    }

                case "MoveBeforeItem":
                    {
                        // The moved items are placed beside this item inside its parent, so an
                        // item with no parent cannot serve as the anchor. The parameter must be an
                        // ItemInstance array. The lambda moves a given item into this item's
                        // parent and places it before this item, as the true argument says.
                        if (ItemInstance.Parent == null)
                            return null;
                        var forMove = commandParameter as ItemInstance[];
                        if (forMove == null)
                            return null;

                        return Command.ExecCommand<ItemInstance, bool>(commandParameter, param =>
                                                                         {
                                                                             param.ManagementService.MoveTo(ItemInstance.Parent, ItemInstance, true);
                                                                             return true;
                                                                         },
                                                                              ItemInstance.ActionManager, Resources.ItemsManagementService_ExecuteCommand_Переместить);
                    }
                // Works like MoveBeforeItem, except that false as the third MoveTo argument places
                // the item after this one.
                case "MoveAfterItem":
                    {
                        if (ItemInstance.Parent == null)
                            return null;
                        var forMove = commandParameter as ItemInstance[];
                        if (forMove == null)
                            return null;

                        return Command.ExecCommand<ItemInstance, bool>(commandParameter, param =>
                                                                         {
                                                                             param.ManagementService.MoveTo(ItemInstance.Parent, ItemInstance, false);
                                                                             return true;
                                                                         },
                                                                              ItemInstance.ActionManager, Resources.ItemsManagementService_ExecuteCommand_Переместить);
                    }
                case "CopyBeforeItem":
                case "CopyAfterItem":
                    {
                        // Copies go into this item's parent with this item as the anchor. The last
                        // argument is true for CopyBeforeItem and false for CopyAfterItem. A
                        // single ItemInstance is wrapped in a one-element array.
                        if (commandParameter is IEnumerable<ItemInstance>)
                            return ItemInstance.Parent.ManagementService.InsertCopy((commandParameter as IEnumerable<ItemInstance>).ToArray(), true, null, ItemInstance, command == "CopyBeforeItem");
                        return ItemInstance.Parent.ManagementService.InsertCopy(new[] { (ItemInstance)commandParameter }, true, null, ItemInstance, command == "CopyBeforeItem");
                        
                    }
                // An inherited copy is inserted into this item's parent and then moved to sit just
                // before this item. The move is needed because the insert call here is given no
                // position.
                case "InsertInheratedCopyBefore":
                    {
                        if (ItemInstance.Parent == null)
                            return null;
                        var forInsert = commandParameter as ItemInstance[];
                        if (forInsert == null)
                            return null;

                        return Command.ExecCommand<ItemInstance, bool>(commandParameter, param =>
                        {
                            var newItem = ItemInstance.Parent.ManagementService.InsertInheritedCopy(param);
                            newItem.ManagementService.MoveTo(newItem.Parent, ItemInstance, true);
                            return true;
                        }, ItemInstance.ActionManager, Resources.ItemsManagementService_ExecuteCommand_Копировать_экземпляр);
                    }
                // Works like the Before variant, except that false as the MoveTo argument places
                // the new copy after this item.
                case "InsertInheratedCopyAfter":
                    {
                        if (ItemInstance.Parent == null)
                            return null;
                        var forInsert = commandParameter as ItemInstance[];
                        if (forInsert == null)
                            return null;

                        return Command.ExecCommand<ItemInstance, bool>(commandParameter, param =>
                        {
                            var newItem = ItemInstance.Parent.ManagementService.InsertInheritedCopy(param);
                            newItem.ManagementService.MoveTo(newItem.Parent, ItemInstance, false);
                            return true;
                        }, ItemInstance.ActionManager, Resources.ItemsManagementService_ExecuteCommand_Копировать_экземпляр);
                    }


                case "ApplicationCommands.Delete":
                    {
                        if (!CheckProtections(ItemInstance))
                            return null;

                        // Deletes this item with the NotNotifyBeforeDelete flag. The command
                        // returns null in every case.
                        Delete(false, null, true, NotifyItemEventFlags.NotNotifyBeforeDelete);
                        return null;
                    }
                case "ItemsManagement.InsertCondition":
                    {
                        if (!CheckProtections(ItemInstance))
                            return null;
                        // A ConditionCommand carries its own sources, inverse flag and condition
                        // and goes to the recursive overload, which collects the results into a
                        // list. This path opens no transaction here. Any other parameter is passed
                        // to ExecCommand, which converts it with the single-item overload inside a
                        // transaction.
                        if (commandParameter is ConditionCommand)
                        {
                            var list = new List<ItemInstance>();
                            var cmd = (ConditionCommand)commandParameter;
                            InsertByCondition(cmd.Source, cmd.Inverse, cmd.Condition, list);
                            return list;
                        }
                        return Command.ExecCommand<ItemInstance, ItemInstance>(commandParameter, param =>
                                                                                 {
                                                                                     // трансляция
                                                                                     return InsertByCondition(param);
                                                                                 },
                                                                                 ItemInstance.ActionManager, Resources.ItemsManagementService_ExecuteCommand_Вставка_с_преобразованием);
                    }
                case "ItemsManagement.SetLink":
                    {
                        // Only a SetLinkCommand parameter has any effect. The branch returns null
                        // either way and does no protection check.
                        if (commandParameter is SetLinkCommand)
                            ExecuteSetLinkCommand((SetLinkCommand)commandParameter);
                    }
                    return null;
                case "ApplicationCommands.Paste":
                    {
                        if (!CheckProtections(ItemInstance))
                            return null;

                        // Pasting targets this item when it accepts pastes and otherwise falls
                        // back to its parent. If neither accepts, nothing is pasted and null is
                        // returned.
                        if (CanPaste(ItemInstance))
                            return Paste(ItemInstance, commandParameter);

                        if (CanPaste(ItemInstance.Parent))
                            return Paste(ItemInstance.Parent, commandParameter);

                        return null;
                    }
                case "PasteInheritedItem":
                    {
                        if (!CheckProtections(ItemInstance))
                            return null;

                        // The count is parsed as in Paste: a null parameter means 1, and text that
                        // is not an integer returns null.
                        int count = 1;
                        if (commandParameter != null)
                        {
                            int c;
                            if (int.TryParse(commandParameter.ToString(), out c))
                            {
                                count = c;
                            }
                            else
                            {
                                return null;
                            }
                        }

                        var list = new List<ItemInstance>();

                        var clipboard = ItemInstance.ProjectInstance.GetService<ClipboardService>();
                        var items = clipboard.GetSourceItems(ClipboardService.UserClipboardId);
                        // Unlike Paste, this reads only the local user clipboard, never the WCF
                        // data, and opens no transaction of its own. Each snapshot is looked up as
                        // a live item by its ItemId, waiting for the request, and inherited count
                        // times directly under this item. So two clipboard items with count 3 give
                        // six new items, and a count of 0 or less returns an empty list.
                        foreach (var item in items)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                var itemInstance = ItemInstance.ProjectInstance.ItemById(item.ItemId, RequestMode.WaitRequest);
                                list.Add(ItemInstance.ManagementService.InsertInheritedCopy(itemInstance));
                            }
                        }
                        return list;
                    }

                case "InsertCopy":
                    {
                        if (!CheckProtections(ItemInstance))
                            return null;
                        // Accepts either a sequence of items or one ItemInstance, which is wrapped
                        // in an array.
                        if (commandParameter is IEnumerable<ItemInstance>)
                            return InsertCopy((commandParameter as IEnumerable<ItemInstance>).ToArray());
                        return InsertCopy(new[] { (ItemInstance)commandParameter });
                    }

                case "InsertConnectedCopy":
                    {
                        if (!CheckProtections(ItemInstance))
                            return null;
                        // Takes the same parameter forms as InsertCopy but creates connected
                        // copies instead.
                        if (commandParameter is IEnumerable<ItemInstance>)
                            return InsertConnectedCopy((commandParameter as IEnumerable<ItemInstance>).ToArray());
                        return InsertConnectedCopy(new[] { (ItemInstance)commandParameter });
                    }
                
                case "InsertInheratedCopy":
                    {
                        if (!CheckProtections(ItemInstance))
                            return null;

                        // Item parameters are inherited into the parent that GetOrCreateParent
                        // returns for each item. Any other parameter is handled as an
                        // InsertCommand. Its ItemDef decides the parent, the item type and the
                        // default display-name format, and its own DisplayNameFormat is used
                        // instead when it is not null.
                        if (commandParameter is ItemInstance || commandParameter is IEnumerable<ItemInstance>)
                        {
                            return Command.ExecCommand<ItemInstance, ItemInstance>(commandParameter, param =>
                                {
                                    var parentInstance = GetOrCreateParent(param);
                                    var result = parentInstance.ManagementService.InsertInheritedCopy(param);
                                    return result;
                                }, ItemInstance.ActionManager, Resources.ItemsManagementService_ExecuteCommand_Вставка_экземпляра);
                        }

                        return Command.ExecCommand<InsertCommand, ItemInstance>(commandParameter, param =>
                                                 {
                                                     var parentInstance = GetOrCreateParent(param.ItemDef);
                                                     var result = parentInstance.ManagementService.InsertInheritedCopy(param.Source, param.ItemDef.ItemType, null, param.DisplayNameFormat ?? param.ItemDef.DisplayNameFormat, null, null, LinkDirection.Forward, null);
                                                     return result;
                                                 }, ItemInstance.ActionManager, Resources.ItemsManagementService_ExecuteCommand_Вставка_экземпляра);
                    }


                case "MoveItem":
                    // MoveItem runs no protection check. Each item is moved into the parent
                    // resolved for it, with a null anchor, and the moved item itself is returned
                    // as the result.
                    return
                    Command.ExecCommand<ItemInstance, ItemInstance>(commandParameter, param =>
                                                                                 {
                                                                                     var forCopy = GetOrCreateParent(param);
                                                                                     param.ManagementService.MoveTo(forCopy, null, true);
                                                                                     return param;
                                                                                 },
                                                                                 ItemInstance.ActionManager, Resources.ItemsManagementService_ExecuteCommand_Перемещение);

                case "InheritorItemService.RestoreDefaults":
                {
                    // The item itself is tried first, then each entry of ParentsList in order. The
                    // loop stops at the first InheritorItemService whose RestoreDefaults reports
                    // success for this item. Items with no such service, or whose call returns
                    // false, are skipped.
                    foreach (var item in new[] { ItemInstance }.Concat(ItemInstance.ParentsList))
                    {
                        var inheritorSrv = item.GetService<InheritorItemService>();
                        if (inheritorSrv != null && inheritorSrv.RestoreDefaults(ItemInstance))
                        {
                            break;
                        }
                    }

                    return null;
                }
                default:
                    {
                        return base.ExecuteCommand(command, commandParameter);
                    }
            }

            return retValue;
        }

        /// <summary>
        /// Рекурсивная вставка по условию
        /// </summary>
        /// <param name="sources"></param>
        /// <param name="inverse"></param>
        /// <param name="condition"></param>
        /// <param name="list"></param>
        /// <param name="originalParent"></param>
        /// <param name="displayNamePrefix"></param>
        private void InsertByCondition(IEnumerable<ItemInstance> sources,
                                                    bool inverse, TriggerBase condition, List<ItemInstance> list, ItemInstance originalParent = null, string displayNamePrefix = "")
        {
            // Each source is either converted and inserted under this service's item, or, when
            // Config.RecursiveInsertChilds is set and nothing was inserted, its children are tried
            // instead. Inserted items are added to list. originalParent marks the top of the
            // current descent and is used to rebuild the source's group path below this item.
            // displayNamePrefix collects the names of groups that were flattened.
            foreach (var inst in sources)
            {
                ItemInstance insertedInst = null;
                if (Config.RecursiveInsertChilds)
                {
                    // A source that fails RecursiveCheckFilter ends the whole call, so later
                    // sources in this loop are not handled. A source that fails RecursiveFilter is
                    // not inserted itself but jumps to NEXT, where its children are still tried.
                    // Any result other than true counts as failing.
                    if (Config.RecursiveCheckFilter != null &&
                        Config.RecursiveCheckFilter.CheckItem(inst) != true)
                    {
                        return;
                    }
                    if (Config.RecursiveFilter != null && Config.RecursiveFilter.CheckItem(inst) != true)
                    {
                        goto NEXT;
                    }
                }

                #region вставка группы или ее содержимого

                // Groups are never converted themselves, and in inverse mode they are skipped
                // along with their children. When Config.CanAddGroupItem is false, the group is
                // flattened: its children are inserted here with the group name and an underscore
                // prepended, so group "A" holding group "B" holding item "x" gives x the prefix
                // "A_B_". Otherwise a new group of the same type and name is created, and the
                // children are inserted through that group's own service with no prefix and no
                // originalParent.
                if (inst.ItemType.Is(CommonItems.GroupItem))
                {
                    if (inverse)
                    {
                        continue;
                    }

                    if (!Config.CanAddGroupItem)
                    {
                        InsertByCondition(inst.Childs, inverse, condition, list, null, displayNamePrefix + inst.DisplayName + "_");
                    }
                    else
                    {
                        var group = InsertChild(inst.ItemType, inst.DisplayName);
                        group.ManagementService.InsertByCondition(inst.Childs, inverse, condition, list);
                    }
                    continue;
                }

                #endregion вставка группы или ее содержимого

                // In inverse mode the roles swap: the source's own service converts into this
                // item. Otherwise this service converts the source. The prefix rename applies only
                // to the second case.
                if (inverse)
                {
                    insertedInst = inst.ManagementService.InsertByCondition(ItemInstance, condition);
                }
                else
                {
                    insertedInst = InsertByCondition(inst, condition);
                    if (insertedInst != null && !string.IsNullOrEmpty(displayNamePrefix))
                    {
                        // Example: prefix "A_" and source name "x" give the inserted item the
                        // DisplayName "A_x".
                        insertedInst.SetProperty(CommonProperties.DisplayName, displayNamePrefix + inst.DisplayName);
                    }
                }

                //в случае вставки не в родителя вставленного элемента, а в другие места
                if (insertedInst != null)
                {
                    // During a recursive descent, the inserted item is moved so that it keeps its
                    // source path below originalParent. Names are collected from inst.Parent
                    // upward until originalParent is reached, originalParent's own name is added,
                    // and the list is reversed into top-down order. Example: originalParent P
                    // holds group G, which holds inst. The names become [G, P], reversed to [P,
                    // G], and the item lands under this item/P/G.
                    if (Config.RecursiveInsertChilds && originalParent != null)
                    {
                        var names = new List<string>();
                        var objToMove = inst.Parent;
                        while (objToMove != originalParent)
                        {
                            names.Add(objToMove.DisplayName);
                            objToMove = objToMove.Parent;
                        }
                        if (originalParent != inst)
                        {
                            names.Add(originalParent.DisplayName);
                        }
                        names.Reverse();
                        var rootInsert = ItemInstance;
                        foreach (var name in names)
                        {
                            // At each level, an existing GroupItem child with that display name is
                            // reused, and a new GroupItem carrying the name is inserted only when
                            // none exists.
                            var currentitemInstance = rootInsert.FindChildsByDisplayName(name, false)
                            .Where(c => c.ItemType.Is(CommonItems.GroupItem))
                            .FirstOrDefault();
                            if (currentitemInstance != null)
                            {
                                rootInsert = currentitemInstance;
                                continue;
                            }
                            var member = rootInsert.ManagementService.InsertChild(CommonItems.GroupItem);
                            member.DisplayName = name;
                            rootInsert = member;
                        }
                        // The move is skipped only when no path segment was walked, which leaves
                        // rootInsert at this item.
                        if (rootInsert != ItemInstance)
                        {
                            insertedInst.ManagementService.MoveTo(rootInsert, null, false);
                        }

                    }
                    list.Add(insertedInst);
                }

                // After a failed or filtered conversion, recursive mode tries the children in
                // OrderedChilds order, each as a one-item source list. So a RecursiveCheckFilter
                // failure on one child ends only that child's call. These calls pass no prefix, so
                // names are not prefixed below this level.
                NEXT:
                if ((null == insertedInst) && Config.RecursiveInsertChilds)
                {
                    var descentParent = originalParent;
                    if (null == descentParent)
                    {
                        // The first item descended into becomes the base for path rebuilding. It
                        // applies only to that item's subtree, so later siblings in this loop
                        // are not affected.
                        descentParent = inst;
                    }
                    foreach (var child in inst.OrderedChilds)
                    {
                        InsertByCondition(new[] { child }, inverse, condition, list, descentParent);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first child definition from GetAvailableChildDefs(true) whose ItemType equals
        /// the given type, finds or creates its intermediate parents, and inserts it there. Returns
        /// null when no definition matches or no parent results.
        /// </summary>
        public ItemInstance InsertAutoChild(ItemType itemType)
        {
            var autoChild = GetAvailableChildDefs(true).FirstOrDefault(def => def.ItemType == itemType);

            if (autoChild != null)
            {
                var parentInstance = GetOrCreateParent(autoChild);
                if (parentInstance != null)
                {
                    var child = parentInstance.ManagementService.InsertChildDef(autoChild);
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Works like the ItemType overload but uses the given definition directly. A null
        /// definition returns null.
        /// </summary>
        public ItemInstance InsertAutoChild(ChildItemDef childDef)
        {
            if (childDef != null)
            {
                var parentInstance = GetOrCreateParent(childDef);
                if (parentInstance != null)
                {
                    var child = parentInstance.ManagementService.InsertChildDef(childDef);
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls the overload below and discards its out definition.
        /// </summary>
        public ItemInstance GetOrCreateParent(ChildItemDef def, bool onlyExistParent = false)
        {
            ChildItemDef parDef;
            return GetOrCreateParent(def, out parDef, onlyExistParent);
        }

        /// <summary>
        /// Starts at this item and walks down through AutoCreatedLevel intermediate definitions.
        /// They are gathered by following def.Parent upward that many times and inserting each at
        /// the front. Example: at level 2, def with parent D1 and grandparent D2 gives [D2, D1],
        /// outermost first. For each one, the first existing matching child of the current parent
        /// is reused. At level 0 the method returns this item itself.
        /// </summary>
        public ItemInstance GetOrCreateParent(ChildItemDef def, out ChildItemDef parDef, bool onlyExistParent = false)
        {
            parDef = null;
            //выбираем место в котором будем создавать экземпляр
            var parent = ItemInstance;
            if (def.AutoCreatedLevel > 0)
            {
                var parDefs = new List<ChildItemDef>();
                var curDef = def.Parent;
                for (int i = 0; i < def.AutoCreatedLevel; i++)
                {
                    parDefs.Insert(0, curDef);
                    curDef = curDef.Parent;
                }
                //cоздаем родителей для экземпляра
                foreach (var chdef in parDefs)
                {
                    var inst = parent != null
                        ? parent.ManagementService.GetExistingChilds(chdef, false).FirstOrDefault()
                        : null;
                    // A missing intermediate is inserted unless onlyExistParent is set. In that
                    // case inst stays null, parent becomes null, and every later level also gives
                    // null, so the method returns null. parDef ends as the last definition handled
                    // by the else branch, whether an existing child matched it or it was left
                    // missing.
                    if (inst == null && !onlyExistParent)
                    {
                        // The null-conditional gives null instead of a call when the current
                        // parent is null.
                        inst = parent
                        ?.ManagementService.InsertChildDef(chdef);
                    }
                    else
                    {
                        parDef = chdef;
                    }
                    parent = inst;
                }
            }
            return parent;
        }

        /// <summary>
        /// Sets a link between command.Local and command.Outer through Local's
        /// LinksManagementService, using the link type and direction from SetLinkDef.
        /// </summary>
        private void ExecuteSetLinkCommand(SetLinkCommand command)
        {
            var linkMng = command.Local.GetService<LinksManagementService>();
            linkMng.SetLink(command.SetLinkDef.LinkType, command.Outer, command.SetLinkDef.LinkDirection);
        }
    }
}
