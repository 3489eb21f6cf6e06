/*
 * Copies item instances, with their subtrees and links, under the item this service manages, and
 * decides whether and where such copies may be placed. The multi-item InsertCopy opens an undo
 * transaction and picks the target parent from the first source. That parent may be this item or
 * an auto-created intermediate found through FindInsertCopyPos and GetOrCreateParent. The parent's
 * service then runs InsertCopyImpl once per source; it recursively creates items, copies
 * properties, adds ownership links, rewires other links through one shared source-to-copy map and
 * applies force-copied properties. Once every copy exists, names are made unique and OnLoaded runs
 * over each copied subtree before the commit. The drag-over handler builds drop commands from the
 * same checks: CanInsertCopy, CanCopyItem, CanInsertInheratedCopy and CanExecuteCommand.
 */
using System;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using System.Collections.Generic;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Library;

// ReSharper disable RedundantUsingDirective
using System.Collections;

using System.ComponentModel;






using AlvaVio.Library.Extensions;
using SoltaRio.Shared;
// ReSharper restore RedundantUsingDirective

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
    public partial class ItemsManagementService : ItemService, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Copies every source into one target and returns the copies in source order. sources must
        /// hold at least one item, because sources[0] alone decides the target parent. When
        /// insertTo is given, the first copy goes before or after it and each later copy goes right
        /// after the one before. For example, three sources with before=true end up as c0, c1, c2,
        /// X. newType, when set, replaces the type of every copied root, but not of their children.
        /// </summary>
        public ItemInstance[] InsertCopy(ItemInstance[] sources, bool correctName = true, Func<ItemInstance, ItemInstance> externalItemResolver = null, ItemInstance insertTo = null, bool before = true, ItemType newType = null)
        {
            using (var transaction = ItemInstance.ActionManager.CreateTransaction(Resources.ItemsManagementService_InsertCopy_Копирование_элементов))
            {
                // firstParent is this item unless the matching child definition needs auto-created
                // levels, in which case that intermediate parent is used.
                var firstParent = GetOrCreateParent(sources[0]);
                var serv = firstParent.ManagementService;
                var result = new List<ItemInstance>();
                // One map is shared by all sources, so a link between two copied roots can be
                // pointed at the copy of the other root once that copy exists.
                var cache = new Dictionary<ItemInstance, ItemInstance>();
                for (var i = 0; i < sources.Length; i++)
                {
                    // serv may be another item's service, so its handler is replaced by this
                    // service's CopyImplementationInserted for the duration of the call and then
                    // restored. Listeners on this service therefore see every copy made under the
                    // auto-created parent.
                    var notifyHandler = serv.CopyImplementationInserted;
                    serv.CopyImplementationInserted = CopyImplementationInserted;

                    var itemType = newType ?? sources[i].ItemType;
                    // The whole sources array is passed as context so that InsertCopyImpl can tell
                    // the copied roots apart from their descendants.
                    var item = serv.InsertCopyImpl(sources, sources[i], itemType, cache, externalItemResolver);

                    serv.CopyImplementationInserted = notifyHandler;

                    result.Add(item);
                    if (insertTo != null)
                    {
                        if (i == 0)
                        {
                            // The first copy is placed relative to insertTo, on the side given by
                            // before.
                            item.ManagementService.ChangeItemOrder(insertTo, before);
                        }
                        else
                        {
                            // Each later copy is placed directly after the previous copy, which
                            // keeps the source order.
                            item.ManagementService.ChangeItemOrder(result[i - 1], false);
                        }
                    }
                }

                // Naming and OnLoaded run only after all copies exist, so the name lookup already
                // sees sibling copies and load handlers see every rewired link.
                for (var i = 0; i < sources.Length; ++i)
                {
                    var newItem = result[i];
                    if (correctName)
                    {
                        // Uses the source's display name as the base, so the copy gets a name that
                        // is unique in its scope under NumberedDisplayNameFormat.
                        serv.SetNewItemName(newItem, sources[i].DisplayName, NumberedDisplayNameFormat);
                    }

                    // Inside each copied subtree, the copied root gets CopyRoot and every other
                    // visited item gets Update.
                    newItem.NavigateChilds(item => item.OnLoaded(item == newItem ? NotifyLoadItemReason.CopyRoot : NotifyLoadItemReason.Update), true);
                }

                // The commit text names this item's FullName, even when the copies went under an
                // auto-created intermediate parent.
                transaction.Commit(string.Format(
                    "Копировать '{0}' в '{1}'",
                    ActionManager.GetElementsString(result), ItemInstance.FullName));
                return result.ToArray();
            }
        }

        /// <summary>
        /// Starts at this item. It moves to the parent from GetOrCreateParent(childDef) only when
        /// the copy position needs auto-created levels. A null definition fails the &gt; 0 test, so
        /// the result falls back to this item.
        /// </summary>
        private ItemInstance GetOrCreateParent(ItemInstance source)
        {
            var pos = ItemInstance;
            var childDef = pos.ManagementService.FindInsertCopyPos(source, true);
            if (childDef?.AutoCreatedLevel > 0)
            {
                pos = pos.ManagementService.GetOrCreateParent(childDef);
            }
            return pos;
        }

        /// <summary>
        /// Snapshot variant. The result is null when no definition matches, and that null is
        /// returned only when returnNullIfNotFound is set. Otherwise the method falls back to this
        /// item.
        /// </summary>
        private ItemInstance GetOrCreateParent(ItemSnapshot source, bool returnNullIfNotFound = false)
        {
            ItemInstance result = null;
            var childDef = ItemInstance.ManagementService.FindInsertCopyPos(source, true);
            if (childDef != null)
            {
                result = childDef.AutoCreatedLevel > 0 ? ItemInstance.ManagementService.GetOrCreateParent(childDef) : ItemInstance;
            }
            if (returnNullIfNotFound)
            {
                return result;
            }
            return result ?? ItemInstance;
        }

        /// <summary>
        /// Copies one source as targetType directly under this item, without GetOrCreateParent,
        /// name correction or reordering. initAction receives (this item, copy) and runs before
        /// OnLoaded is raised, so anything it sets is already in place for load handlers.
        /// </summary>
        public ItemInstance InsertCopy(ItemInstance source, ItemType targetType, Action<ItemInstance, ItemInstance> initAction)
        {
            using (var transaction = ItemInstance.ActionManager.CreateTransaction(Resources.ItemsManagementService_ExecuteCommand_Вставка_экземпляра))
            {
                // The source is its own context, so its SiblingIndex and DefId are regenerated. A
                // fresh map means links can only be rewired inside this one subtree.
                var newItem = InsertCopyImpl(new[] { source }, source, targetType, new Dictionary<ItemInstance, ItemInstance>(), null);
                if (initAction != null)
                {
                    initAction(ItemInstance, newItem);
                }
                newItem.NavigateChilds(item => item.OnLoaded(item == newItem ? NotifyLoadItemReason.CopyRoot : NotifyLoadItemReason.Update), true);

                transaction.Commit(Resources.ItemsManagementService_InsertChild_Добавить_ + newItem.FullName);
                return newItem;
            }
        }

        // ReSharper disable once FlagArgument
        public bool SetNewItemName(ItemInstance newItem, string name, string displayNameFormat,
            PropertyType nameProperty = null, bool allowSameName = false)
        {
            // Returns true only when a name was actually written. Tokens in displayNameFormat pick
            // the branch: {Number} is checked before {DisplayNameST}, and the fixed format applies
            // only when the whole string equals FixedDisplayNameFormat. If none match, newName
            // stays null and nothing changes. For "{TypeDisplayName}{Number}", name becomes the
            // type display name and the tokens are removed from the format passed to
            // CreateUniqueName, along with any FixedDisplayNameFormat text.
            string newName = null;
            if (displayNameFormat?.Contains("{TypeDisplayName}") == true)
            {
                // For the RefName property the neutral type display name is used instead of the
                // localized one.
                if (nameProperty == CommonProperties.RefName)
                {
                    name = newItem.TypeBase.NeutralDisplayName;
                }
                else
                {
                    name = newItem.TypeBase.DisplayName;
                }
            }
            if (displayNameFormat != null && displayNameFormat.Contains("{Number}"))
            {
                // Everything left after removing the tokens is passed to CreateUniqueName as the
                // format.
                var format = displayNameFormat.Replace("{TypeDisplayName}", "").Replace(FixedDisplayNameFormat, "").Replace("{Number}", "");
                var names = GetExistingNamesForNewItem(newItem, nameProperty);
                newName = StringUtils.CreateUniqueName(name, names, format, null, allowSameName);
            }
            else if (displayNameFormat != null && displayNameFormat.Contains("{DisplayNameST}"))
            {
                var format = displayNameFormat.Replace("{DisplayNameST}", "").Replace("{Number}", "");
                var names = GetExistingNamesForNewItem(newItem, nameProperty);
                // name must be non-null here. Every character that is not a letter or digit
                // becomes '_', and an empty result or one with a leading digit gets a leading '_'.
                // For example, "3 phase-A" becomes "3_phase_A" and then "_3_phase_A".
                var newNameST = new string(name.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
                if (newNameST.Length == 0 || char.IsDigit(newNameST[0]))
                {
                    newNameST = "_" + newNameST;
                }
                newName = StringUtils.CreateUniqueName(newNameST, names, format, null, allowSameName);
            }
            else if (displayNameFormat == FixedDisplayNameFormat && name != null)
            {
                var names = GetExistingNamesForNewItem(newItem, nameProperty);
                // For the fixed format only uniqueness is applied, with an empty extra format.
                newName = StringUtils.CreateUniqueName(name, names, "", null, allowSameName);
            }

            // Without nameProperty the display name is written; otherwise the given property is
            // written. In both cases nothing is written when the value is already equal.
            if (nameProperty == null)
            {
                if (newName != null && newName != newItem.DisplayName)
                {
                    newItem.DisplayName = newName;
                    return true;
                }
            }
            else if (newName != null && newName != newItem.GetPropertyValue<string>(nameProperty))
            {
                newItem.SetProperty(nameProperty, newName);
                return true;
            }

            return false;
        }

        // suppressed inspection so as not to lead to a fundamental change in behavior, since the assumption is that [this] is not used in the delegate.
        // ReSharper disable once ParameterHidesMember
        public ILookup<string, object> GetExistingNamesForNewItem(ItemInstance newItem, PropertyType nameProperty = null)
        {
            // Builds the names that newItem must not clash with. The scope comes first from the
            // ungrouped item's config child definition, then, if found, from this position's
            // definition, which overrides it. Otherwise it is this item's direct children. newItem
            // itself is excluded. A lookup is used so that an existing duplicate name maps to
            // several items instead of failing.
            var pos = ItemPosition;
            IEnumerable<ItemInstance> namesScope = null;
            var scriptManagement = ItemInstance.UngroupedItem.ManagementService;
            if (scriptManagement.Config.ChildItems != null)
            {
                var childDef = scriptManagement.Config.ChildItems.FindChildDefForItem(newItem);
                if (childDef?.DisplayNameScopePath != null)
                {
                    var scope = childDef.DisplayNameScopePath.FindOne(ItemInstance);
                    if (scope != null)
                    {
                        // A scope path that resolves to nothing leaves the earlier scope, or null,
                        // in place.
                        namesScope = scope.GetChildElements(newItem.ItemType, false, 0);
                    }
                }
            }
            if (pos.ItemDef != null)
            {
                var childDef = pos.ItemDef.FindChildDefForItem(newItem);
                if (childDef?.DisplayNameScopePath != null)
                {
                    var scope = childDef.DisplayNameScopePath.FindOne(ItemInstance);
                    if (scope != null)
                    {
                        namesScope = scope.GetChildElements(newItem.ItemType, false, 0);
                    }
                }
            }
            if (namesScope == null)
            {
                namesScope = ItemInstance.Childs;
            }
            return namesScope
                .Where(item => item != newItem)
                .ToLookup(
                    item => nameProperty == null ? item.DisplayName : item.GetPropertyValue<string>(nameProperty),
                    item => (object)item);
        }

        private ItemInstance InsertCopyImpl(ItemInstance[] context, ItemInstance source, ItemType targetType, Dictionary<ItemInstance, ItemInstance> mapSourceToTarget, Func<ItemInstance, ItemInstance> externalItemResolver)
        {
            // Creates the bare item first. It is linked under this item only after its children
            // are copied and it is recorded in the map.
            var result = ProjectInstance.ManagementService.CreateItem(targetType, false);

            foreach (var property in source.GetProperties())
            {
                // properties recreated during SetParent call must not be copied
                if (context.Contains(source) && (property.PropertyType == CommonProperties.SiblingIndex || property.PropertyType == CommonProperties.DefId))
                {
                    continue;
                }
                // Properties marked NonSerialized or DenyCopy are never copied here. ForceCopy
                // properties are handled further below.
                if (!property.PropertyType.NonSerialized && !property.PropertyType.DenyCopy)
                {
                    result.SetProperty(property.PropertyType, property.Value, false, false, false);
                }
            }
            // Each child is copied through the new item's own service, so it is owned by result.
            // It keeps its own type, because targetType applies only to the top call, and it
            // shares the same map and handler swap.
            foreach (var child in source.OrderedChilds)
            {
                var notifyHandler = result.ManagementService.CopyImplementationInserted;
                result.ManagementService.CopyImplementationInserted = CopyImplementationInserted;
                result.ManagementService.InsertCopyImpl(context, child, child.ItemType, mapSourceToTarget, externalItemResolver);
                result.ManagementService.CopyImplementationInserted = notifyHandler;
            }
            // The map entry is added after the children are processed. A child's link to this
            // source is therefore skipped on the child's side and created when this source walks
            // its own links, since the child is mapped by then.
            mapSourceToTarget[source] = result;
            // The ownership link goes from this item to result. The last argument is true only for
            // descendants, not for roots.
            ProjectInstance.AddLink(CommonLinks.Own, ItemInstance, result, !context.Contains(source));

            // copy links to childs from root item link to new instances if child is copied
            var links = source.Links.ToList();
            // The links are copied into a list before the loop, which adds links while it runs.
            // Own links are skipped because ownership was set up above.
            foreach (var link in links.Where(link => link.LinkType != CommonLinks.Own))
            {
                ItemInstance otherItem;
                if (link.Source == source)
                {
                    otherItem = link.Target;
                }
                else
                {
                    otherItem = link.Source;
                }
                // If the other end lies within a copied root and already has a copy, the link is
                // pointed at that copy. If it has no copy yet, the link is skipped and the other
                // side adds it later.
                if (context.Any(root => root.IsChild(otherItem)))
                {
                    if (!mapSourceToTarget.TryGetValue(otherItem, out otherItem))
                    {
                        continue;
                    }
                }
                else
                {
                    // For an external end with no resolver, the copy links to the original item. A
                    // resolver that returns null drops the link.
                    if (externalItemResolver != null)
                    {
                        otherItem = externalItemResolver(otherItem);
                        if (otherItem == null)
                        {
                            continue;
                        }
                    }
                }
                // The direction is kept: if the source was the link's source, the copy becomes the
                // new link's source.
                var linkSource = link.Source == source ? result : otherItem;
                var linkTarget = link.Source == source ? otherItem : result;
                // The link is added only when its type allows these ends in this orientation; a
                // reversed match is not used.
                if (link.LinkType.CanConnect(linkSource, linkTarget, out var reversed) && !reversed)
                {
                    ProjectInstance.AddLink(link.LinkType, linkSource, linkTarget, true, true);
                }
            }

            // Set properties values from source, if it is forced.
            var combinedProperties = result.GetService<ItemPropertiesSetService>().CombinedProperties;
            foreach (var forceCopyProperty in combinedProperties)
            {
                // Applies only to ForceCopy properties that result has no stored value for after
                // the copy above. The source's effective value is written only when it differs
                // from the copy's effective value.
                if (forceCopyProperty.ForceCopy)
                {
                    if(result.FindProperty(forceCopyProperty.PropertyType) != null)
                    {
                        continue;
                    }
                    var sourcePropertyValue = source.GetPropertyValue(forceCopyProperty.PropertyType);
                    var targetPropertyValue = result.GetPropertyValue(forceCopyProperty.PropertyType);
                    if (!Equals(sourcePropertyValue, targetPropertyValue))
                    {
                        result.SetProperty(forceCopyProperty.PropertyType, sourcePropertyValue);
                    }
                }
            }
            // Raised after the item is complete, so children notify before their parent.
            CopyImplementationInserted?.Invoke(new CopyImplementationInsertedArgs { source = source, copy = result });
            return result;
        }

        /// <summary>
        /// Group items are refused when the config disallows them. With allowAutoItemsCreate false,
        /// only positions that need no auto-created levels count.
        /// </summary>
        public bool CanInsertCopy(ItemInstance source, bool allowAutoItemsCreate = true)
        {
            if (!Config.CanAddGroupItem && source.ItemType.Is(CommonItems.GroupItem))
                return false;
            var def = FindInsertCopyPos(source, false);
            return def != null && (allowAutoItemsCreate || def.AutoCreatedLevel == 0);
        }

        /// <summary>
        /// Returns the first child definition of this position that accepts source, or null. Null
        /// is returned for a null source, a read-only filter, or when source.IsChild(ItemInstance)
        /// holds. Definitions controlled by the parent, marked DisableInsertCopy, or non-root
        /// triggers when onlyRoot is set are skipped. A failed inheritance or CanInsertNewChildDef
        /// check ends the search with null instead of trying later definitions.
        /// </summary>
        public ChildItemDef FindInsertCopyPos(ItemInstance source, bool onlyRoot = false)
        {
            if (source == null)
            {
                return null;
            }
            if (IsFilterReadOnly(true))
            {
                return null;
            }

            if (source.IsChild(ItemInstance))
            {
                return null;
            }

            var pos = ItemPositionForChildItems;
            if (pos.ItemDef?.ChildItems != null)
            {
                foreach (var def in pos.ItemDef.ChildItems)
                {
                    if (def.ControlledByParent)
                    {
                        continue;
                    }
                    if (onlyRoot && def.IsNonRootTrigger)
                    {
                        continue;
                    }
                    if ((def.Rules & ChildItemDef.ManagementRules.DisableInsertCopy) != 0)
                    {
                        continue;
                    }
                    // A non-group source must match the definition's type exactly. A group matches
                    // when all its ungrouped children are of that type or derived from it, so an
                    // empty group passes.
                    if (source.ItemType != CommonItems.GroupItem && def.ItemType != source.ItemType ||
                        source.ItemType == CommonItems.GroupItem && !source.UngroupedChilds.All(
                            sourceRoot => sourceRoot.ItemType.Is(def.ItemType)))
                    {
                        continue;
                    }
                    if (!InheritorItemService.CanInheritOrInsertCopy(ItemInstance, source))
                    {
                        return null;
                    }
                    if (!CanInsertNewChildDef(def))
                    {
                        return null;
                    }

                    if (def.Properties != null)
                    {
                        // A definition is skipped when one of its read-only, non-null fixed
                        // property values differs from the source's value. For example, a fixed
                        // value of 5 against a source value of 3 moves on to the next definition.
                        if (def.Properties.Any(prop =>
                        {
                            if (prop.Value == null || prop.ReadOnly != true)
                            {
                                return false;
                            }
                            var propValue = source.GetPropertyValue(prop.PropertyType);
                            if (!Equals(propValue, prop.Value))
                            {
                                return true;
                            }
                            return false;
                        }))
                        {
                            continue;
                        }
                    }

                    return def;
                }
            }
            return null;
        }

        /// <summary>
        /// Snapshot variant. A definition matches when at least one ungrouped root fits its type.
        /// There is no null, subtree or fixed-property check.
        /// </summary>
        public ChildItemDef FindInsertCopyPos(ItemSnapshot sourceSnapshot, bool onlyRoot)
        {
            if (IsFilterReadOnly(true))
            {
                return null;
            }
            var pos = ItemPositionForChildItems;
            if (pos.ItemDef?.ChildItems != null)
            {
                foreach (var def in pos.ItemDef.ChildItems)
                {
                    if (def.ControlledByParent)
                    {
                        continue;
                    }
                    if (onlyRoot && def.IsNonRootTrigger)
                    {
                        continue;
                    }
                    if ((def.Rules & ChildItemDef.ManagementRules.DisableInsertCopy) != 0)
                    {
                        continue;
                    }
                    if (!sourceSnapshot.UngrouppedRoots.Any(sourceRoot => sourceRoot.ItemType.Is(def.ItemType)))
                    {
                        continue;
                    }
                    if (!InheritorItemService.CanInheritOrInsertCopy(ItemInstance, sourceSnapshot))
                    {
                        return null;
                    }
                    if (!CanInsertNewChildDef(def))
                    {
                        return null;
                    }
                    return def;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds where a new item of itemType may be added. Derived types match, and a definition
        /// that fails CanInsertNewChildDef is skipped rather than ending the search.
        /// </summary>
        public ChildItemDef FindInsertItemPos(ItemType itemType)
        {
            if (IsFilterReadOnly(true))
            {
                return null;
            }
            var pos = ItemPositionForChildItems;
            if (pos.ItemDef?.ChildItems != null)
            {
                foreach (var def in pos.ItemDef.ChildItems)
                {
                    if (def.ControlledByParent)
                    {
                        continue;
                    }
                    if (!itemType.Is(def.ItemType))
                    {
                        continue;
                    }
                    if (!CanInsertNewChildDef(def))
                    {
                        continue;
                    }
                    return def;
                }
            }
            return null;
        }

        /// <summary>
        /// Fills e.Commands and e.Effects with every drop action that applies to the dragged items.
        /// Each "v &amp;=" loop requires its check to pass for every item. With no items, the loops
        /// leave v true.
        /// </summary>
        private void serv_DragOverPreview(object sender, DragEventArgs e)
        {
            var datas = e.Data;
            if (datas != null)
            {
                // Condition commands are cloned before their display text is extended, so the
                // shared command keeps its original name.
                var conditionCommands = GetInsertbyConditionCommand(e.Data);

                foreach (var conditionCommand in conditionCommands)
                {
                    e.Effects |= DragDropEffects.Copy;
                    conditionCommand.Source = e.Data;
                    var dropCommand = (Command)conditionCommand.Command.Clone();
                    // The placeholders are swapped on purpose: the dragged elements' text is
                    // inserted first and this item's display name second.
                    dropCommand.DisplayName += string.Format(@" '{1}' в {0}", ItemInstance.DisplayName,
                        ActionManager.GetElementsString(e.Data));
                    e.Commands.Add(
                        new DropCommand { Command = dropCommand, Parameter = conditionCommand, Processor = this });
                }

                // Link commands from this item to the data are offered first. The reverse
                // direction is tried only when the first yields none.
                var hierarchicCommands = GetSetChildLinksCommands(ItemInstance, datas);
                if (hierarchicCommands != null && hierarchicCommands.Count > 0)
                {
                    e.Effects |= DragDropEffects.Link;
                    foreach (var cmd in hierarchicCommands)
                    {
                        e.Commands.Add(new DropCommand { Command = cmd.Command, Parameter = cmd, Processor = this });
                    }
                }
                else
                {
                    hierarchicCommands = GetSetChildLinksCommands(datas, ItemInstance);
                    if (hierarchicCommands != null && hierarchicCommands.Count > 0)
                    {
                        e.Effects |= DragDropEffects.Link;
                        foreach (var cmd in hierarchicCommands)
                        {
                            e.Commands.Add(new DropCommand { Command = cmd.Command, Parameter = cmd, Processor = this });
                        }
                    }
                }

                var v = true;
                foreach (var data in datas)
                {
                    // A plain copy needs every dragged item to be copyable and insertable here,
                    // auto-created levels included.
                    v &= (data.ManagementService.CanCopyItem && CanInsertCopy(data));
                }
                if (v)
                {
                    e.Effects |= DragDropEffects.Copy;
                    //обычное копирование
                    var command = FindCommand("InsertCopy");
                    if (command != null)
                    {
                        e.Commands.Add(new DropCommand { Command = command, Parameter = e.Data, Processor = this });
                    }
                    // Вставить как присоединенный
                    command = FindCommand("InsertConnectedCopy");
                    if (command != null)
                    {
                        var canInsertConnected = true;
                        foreach (var item in e.Data)
                        {
                            // The connected copy is offered only when every item is a group or has
                            // exactly the type name checked here.
                            if (item.ItemType.TypeName != "SelbeLia.Attribute" && item.ItemType != CommonItems.GroupItem)
                            {
                                canInsertConnected = false;
                                break;
                            }
                        }
                        if (canInsertConnected)
                        {
                            e.Commands.Add(new DropCommand { Command = command, Parameter = e.Data, Processor = this });
                        }
                    }
                }

                if (!Config.DisableMoveAfterCommands)
                {
                    //перемести после элемента
                    v = true;
                    foreach (var data in datas)
                    {
                        // Move before or after targets this item's parent, so an item without a
                        // parent blocks it. Auto-created levels are not allowed, and each source
                        // must also be deletable.
                        v &= ItemInstance.Parent != null && data.ManagementService.CanCopyItem && ItemInstance.Parent.ManagementService.CanInsertCopy(data, false) && data.ManagementService.CanDelete();
                    }

                    if (v)
                    {
                        e.Effects |= DragDropEffects.Copy;
                        var command = FindCommand("MoveAfterItem");
                        if (command != null)
                        {
                            e.Commands.Add(new DropCommand { Command = command, Parameter = e.Data, Processor = this });
                        }
                        //перемести перед элементом
                        command = FindCommand("MoveBeforeItem");
                        if (command != null)
                        {
                            e.Commands.Add(new DropCommand { Command = command, Parameter = e.Data, Processor = this });
                        }
                    }

                    //копируй после элемента
                    v = true;
                    foreach (var data in datas)
                    {
                        // Same as the move check without the delete requirement.
                        v &= ItemInstance.Parent != null && data.ManagementService.CanCopyItem && ItemInstance.Parent.ManagementService.CanInsertCopy(data, false);
                    }
                    if (v)
                    {
                        e.Effects |= DragDropEffects.Copy;
                        var command = FindCommand("CopyAfterItem");
                        if (command != null)
                        {
                            e.Commands.Add(new DropCommand { Command = command, Parameter = e.Data, Processor = this });
                        }
                        //копируй перед элементом
                        command = FindCommand("CopyBeforeItem");
                        if (command != null)
                        {
                            e.Commands.Add(new DropCommand { Command = command, Parameter = e.Data, Processor = this });
                        }
                    }
                }

                // MoveItem relies wholly on that command's own CanExecute check.
                v = CanExecuteCommand("MoveItem", datas);
                if (v)
                {
                    var command = FindCommand("MoveItem");
                    if (command != null)
                    {
                        e.Commands.Add(new DropCommand { Command = command, Parameter = e.Data, Processor = this });
                    }
                }

                //наследованное копирование
                v = true;
                foreach (var data in datas)
                {
                    // Inherited copy into this item, with auto-created levels allowed.
                    v &= (data.ManagementService.CanCopyItem && CanInsertInheratedCopy(data, true));
                }
                if (v)
                {
                    e.Effects |= DragDropEffects.Copy;
                    var command = FindCommand("InsertInheratedCopy");
                    if (command != null)
                    {
                        e.Commands.Add(new DropCommand { Command = command, Parameter = e.Data, Processor = this });
                    }
                }

                //копируй после\перед элемента
                v = true;
                foreach (var data in datas)
                {
                    // Inherited copy beside this item through its parent, with no auto-created
                    // levels.
                    v &= (ItemInstance.Parent != null && data.ManagementService.CanCopyItem && ItemInstance.Parent.ManagementService.CanInsertInheratedCopy(data, false));
                }
                if (v)
                {
                    e.Effects |= DragDropEffects.Copy;
                    var command = FindCommand("InsertInheratedCopyAfter");
                    if (command != null)
                    {
                        e.Commands.Add(new DropCommand { Command = command, Parameter = e.Data, Processor = this });
                    }
                    command = FindCommand("InsertInheratedCopyBefore");
                    if (command != null)
                    {
                        e.Commands.Add(new DropCommand { Command = command, Parameter = e.Data, Processor = this });
                    }
                }
            }
        }

        public bool CanCopyItem
        {
            get
            {
                // An item without a parent cannot be copied. Otherwise copying is refused only
                // when a controlling parent's definition sets CanCopy to false.
                if (ItemInstance.Parent == null)
                {
                    return false;
                }

                var pos = ItemPosition;

                return pos.ControllingParent == null || pos.ItemDef == null || pos.ItemDef.CanCopy;
            }
        }

        /// <summary>
        /// 0 means no options when no rules are found.
        /// </summary>
        public InheritRules.InheritOptions InheritRulesOptions => InheritRules?.Options ?? 0;

        public InheritRules InheritRules
        {
            get
            {
                // Rules from this item's own child config take precedence. Otherwise rules come
                // from the position's definition, and only under a controlling parent.
                if (Config?.ChildItems?.InheritRules != null)
                {
                    return Config.ChildItems.InheritRules;
                }
                var pos = ItemPosition;
                if (pos.ControllingParent == null || pos.ItemDef == null)
                {
                    return null;
                }
                return pos.ItemDef.InheritRules;
            }
        }
    }
}
