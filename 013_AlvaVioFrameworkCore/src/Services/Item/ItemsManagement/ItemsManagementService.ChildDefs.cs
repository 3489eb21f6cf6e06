/*
 * Works out which child definition governs an item and which ancestor controls it, then turns the
 * allowed definitions into add and insert commands and a name-grouped catalogue for display.
 * ItemPosition walks up the parent chain and matches the path of items against the nearest
 * ancestor's nested ChildItems tree. ItemPositionForChildItems builds on it to choose the
 * definitions this item's own children may use; for group items it borrows a filtered clone from
 * the group's parent. GetAddSubcommands builds the command list from GetAvailableChildDefs, and
 * AvailableDefs caches a grouping of those commands until NotifyAvailableDefs clears it. The
 * lazily filled fields _groupChilds, _hasDefRule and _availableDefs are reused by later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Store;

using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using System.ComponentModel;
using System.Collections;
using System.Windows;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
    public partial class ItemsManagementService : ItemService, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Result of a position lookup: the ancestor whose config holds the matching definition,
        /// and the definition node found for the item. Both stay null when the item has no
        /// management service.
        /// </summary>
        public class ItemPositionData
        {
            // Controlling parent item. All service operations would be processed with controlling
            // item instead of "this" one.
            public ItemInstance ControllingParent { get; set; }

            // Childs information from parent controlling item.
            public ChildItemDef ItemDef { get; set; }
        }

        /// <summary>
        /// Chooses the definition whose ChildItems lists what may be created under this item. Group
        /// items use their group parent's definitions, own ChildItems come next, and ItemPosition
        /// is the last fallback.
        /// </summary>
        public ItemPositionData ItemPositionForChildItems
        {
            get
            {
                // A group item has no child rules of its own and reuses those of the item it
                // groups under, keeping that item as the controlling parent.
                if (ItemInstance.ItemType.Is(CommonItems.GroupItem))
                {
                    // If the group parent has no ItemsManagementService, control falls through to
                    // ItemPosition at the end.
                    ItemsManagementService managementService = ItemInstance.FindGroupParent().GetService<ItemsManagementService>();
                    if (managementService != null)
                    {
                        // childItems для текущего объекта - поэлементное clone childItems родительской группы
                        var pos = managementService.ItemPositionForChildItems;
                        // The filtered clone is built once and stored on the group parent's
                        // service, so every group under that parent shares the same _groupChilds.
                        if (managementService._groupChilds == null && pos.ItemDef != null)
                        {
                            // Keeps only definitions that an item may add to a group: not
                            // controlled by the parent, not auto-created (level 0), and either
                            // unlimited or allowing more than one instance.
                            managementService._groupChilds = pos.ItemDef.Clone(def => !def.ControlledByParent && def.AutoCreatedLevel == 0 && (def.MaxCount == null || def.MaxCount.CanBeMultiple));
                            // The clone gets the original's Parent so that lookups going upward
                            // from it behave as they do from the source definition.
                            managementService._groupChilds.Parent = pos.ItemDef.Parent;
                        }
                        return new ItemPositionData
                        {
                            ControllingParent = pos.ControllingParent,
                            ItemDef = managementService._groupChilds
                        };
                    }
                }
                else if (Config.ChildItems != null)
                {
                    // The item's own config declares children, so it controls them itself.
                    return new ItemPositionData
                    {
                        ControllingParent = this.ItemInstance,
                        ItemDef = this.Config.ChildItems
                    };
                }
                return ItemPosition;
            }
        }

        /// <summary>
        /// True only when a controlling parent was found and the matched definition sets
        /// ControlledByParent. An item with no position data gives false.
        /// </summary>
        public bool ControlledByParent
        {
            get
            {
                ItemPositionData pos = ItemPosition;
                if ((pos.ControllingParent == null) || (pos.ItemDef == null))
                {
                    return false;
                }
                return pos.ItemDef.ControlledByParent;
            }
        }

        /// <summary>
        /// An explicit NonInheritable property wins over the definition. An item with no matching
        /// definition is treated as inheritable.
        /// </summary>
        public ChildItemDef.InheritableRule IsInheritableChild
        {
            get
            {
                if (ItemInstance.FindPropertyValue(CommonProperties.NonInheritable, false))
                {
                    return ChildItemDef.InheritableRule.False;
                }
                ItemPositionData pos = ItemPosition;
                if (pos.ItemDef == null)
                {
                    return ChildItemDef.InheritableRule.True;
                }
                return pos.ItemDef.Inheritable;
            }
        }

        /// <summary>
        /// A nonzero SiblingOrder property on the item overrides the definition's value, so 0 on
        /// the item means "not set". With no definition the result is 0.
        /// </summary>
        public int SiblingOrder
        {
            get
            {
                int ret = ItemInstance.GetPropertyValue<int>(CommonProperties.SiblingOrder);
                if(ret != 0)
                {
                    return ret;
                }
                ItemPositionData pos = ItemPosition;
                if (pos.ItemDef == null)
                {
                    return 0;
                }
                return pos.ItemDef.SiblingOrder;
            }
        }

        // Если из библиотеки инстанцируется группа, а из неё ссылка. Управляющий родитель - это группа, которая инстанцировалась из библиотеки
        // Если бы это был управляющий node из поддерева, например копируется/вытаскивается нода Портлет, то управляющий (тот кто готовит команду) - группа, то.
        public ItemPositionData ItemPosition
        {
            // Climbs from the item toward the root and keeps the path below the current ancestor
            // in 'way'. For C under B under A, B is tried with [C], then A with [B, C]. The first
            // ancestor whose ChildItems tree can be walked along that whole path wins, and its
            // nested definition is returned.
            get
            {
                var item = ItemInstance;
                if (item.ManagementService == null)
                {
                    return new ItemPositionData();
                }
                List<ItemInstance> way = new List<ItemInstance>();
                // Climbing continues only while the current item has a definition id or its parent
                // declares DefRule children. Otherwise the search stops and falls back to the
                // item's own config.
                while (item.Parent != null && (item.ManagementService.DefId > 0 || item.Parent.ManagementService.HasDefRule))
                {
                    // Inserting at the front keeps 'way' ordered from the ancestor side down to
                    // the starting item, matching the order of the nested descent below.
                    way.Insert(0, item);
                    item = item.Parent;
                    if (item.ManagementService.Config.ChildItems != null)
                    {
                        bool childFound = true;
                        ChildItemDef childDef = item.ManagementService.Config.ChildItems;
                        // Each step descends one level of the definition tree. If any item on the
                        // path has no matching definition, this ancestor is skipped and the climb
                        // goes on.
                        foreach (ItemInstance childItem in way)
                        {
                            childDef = childDef.FindChildDefForItem(childItem);
                            if (childDef == null)
                            {
                                childFound = false;
                                break;
                            }
                        }

                        if (childFound)
                        {
                            return new ItemPositionData
                            {
                                ControllingParent = item,
                                ItemDef = childDef
                            };
                        }
                    }
                }
                // No ancestor matched, so the item is its own controlling parent, with its
                // config's ChildItems (possibly null).
                return new ItemPositionData
                {
                    ControllingParent = ItemInstance,
                    ItemDef = Config.ChildItems
                };
            }
        }

        /// <summary>
        /// Computed once and kept in _hasDefRule. It is true if any child definition, either under
        /// the item's matched position or under its own config, uses a DefRule other than None.
        /// ItemPosition reads this on the parent to decide whether to keep climbing.
        /// </summary>
        protected bool HasDefRule
        {
            get
            {
                if (_hasDefRule == null)
                {
                    _hasDefRule = false;
                    ItemPositionData pos = ItemPosition;
                    if (pos.ItemDef != null && pos.ItemDef.ChildItems != null)
                    {
                        if (pos.ItemDef.ChildItems.Exists(child => child.DefRule != ChildItemDef.DefRuleType.None))
                        {
                            _hasDefRule = true;
                        }
                    }
                    if (!_hasDefRule.Value)
                    {
                        if (Config.ChildItems != null && Config.ChildItems.ChildItems != null)
                        {
                            if (Config.ChildItems.ChildItems.Exists(child => child.DefRule != ChildItemDef.DefRuleType.None))
                            {
                                _hasDefRule = true;
                            }
                        }
                    }
                }
                return _hasDefRule.Value;
            }
        }

        public bool LockNotifications
        {
            get
            {
                return _lockNotifications;
            }
            internal set
            {
                _lockNotifications = value;
            }
        }
        

        /// <summary>
        /// Supplies dynamic subcommands for three command names and defers everything else to the
        /// base service.
        /// </summary>
        public override Command[] GetSubcommands(Command command)
        {
            switch (command.CommandName)
            {
                case "AddItem":
                    return GetAddSubcommands();
                case "ItemsManagement.InsertFromList":
                    // Menu commands built by GetInsertFromListCommands already carry their
                    // SubCommands, so nothing is added here.
                    return new Command[] { };
                case "ItemsManagement.InsertCondition":
                    var res = new List<Command>();
                    // The parameter is turned into a string and passed to GetInheritItems. Without
                    // it, no condition commands can be looked up.
                    if (command.CommandParameter == null)
                    {
                        return res.ToArray();
                    }
                    var inheritItems = LinksManagementService.GetInheritItems(ItemInstance, command.CommandParameter.ToString());
                    var parent = new[] { ItemInstance };
                    foreach (var item in inheritItems)
                    {
                        // Each inherited item's service builds the insert-by-condition commands
                        // with this item as target. Each result is then marked browsable and
                        // inverse, and is labelled with the text paired to that inherited item.
                        var subs = item.Key.ManagementService.GetInsertbyConditionCommand(parent);
                        foreach (var conditionCommand in subs)
                        {
                            conditionCommand.Source = new[] { item.Key };
                            conditionCommand.Command.Browsable = true;
                            conditionCommand.Inverse = true;
                            conditionCommand.Command.DisplayName = item.Value;
                            // The command carries its own wrapper as parameter, so whoever
                            // executes it receives the full condition command, including Source.
                            conditionCommand.Command.CommandParameter = conditionCommand;
                            res.Add(conditionCommand.Command);
                        }
                    }
                    return res.ToArray();
                default:
                    return base.GetSubcommands(command);
            }
        }

        /// <summary>
        /// Adds to a catalogue group the existing items of def's type found under the item that
        /// holds definitions of that kind. When the command is an InsertCommand, only items derived
        /// from its Source are kept.
        /// </summary>
        private void AddGroupDefChilds(Command com, ChildItemDef def, string grName, SortedDictionary<AvailableDefsName, GroupDef> list)
        {
            if (def != null)
            {
                ItemInstance parent = null;
                var command = com.CommandParameter as InsertCommand;
                if (command != null)
                {
                    parent = command.Source;
                }
                ItemInstance def2Instance = GetOrCreateParent(def, true);
                // Groups are found by display name with a linear scan, because the dictionary key
                // is an AvailableDefsName wrapper, not the string.
                GroupDef group = list.Where(c => c.Key.Name == grName).Select(c => c.Value).FirstOrDefault();
                if (group == null)
                {
                    group = new GroupDef();
                    list.Add(new AvailableDefsName(grName), group);
                    if (def2Instance != null)
                    {
                        // A newly created group filters on the Inherit link. An existing group
                        // filters on the LinkToAncestor of each child's InheritorItemService
                        // instead.
                        group.Childs.AddRange(def2Instance.OrderedChilds.Where(c => c.ItemType == def.ItemType && (parent == null || c.FollowLink(CommonLinks.Inherit).FirstOrDefault() == parent)));
                    }
                }
                else
                {
                    // When called from GroupAvailableDef, the group was added just before, so this
                    // branch is the one that runs there.
                    if (def2Instance != null)
                    {
                        group.Childs.AddRange(def2Instance.OrderedChilds.Where(c => c.ItemType == def.ItemType && (parent == null || c.FollowLink(c.GetService<InheritorItemService>().LinkToAncestor).FirstOrDefault() == parent)));
                    }
                }
            }
        }

        /// <summary>
        /// Reads the child definition from either kind of add-command parameter: a bare
        /// ChildItemDef (AddItem) or an InsertCommand (InsertInheratedCopy). Any other parameter
        /// gives null.
        /// </summary>
        private ChildItemDef GetFromCommand(Command com)
        {
            ChildItemDef src = com.CommandParameter as ChildItemDef;
            if (src == null)
            {
                var insertCommand = com.CommandParameter as InsertCommand;
                if (insertCommand != null)
                {
                    src = insertCommand.ItemDef;
                }
            }
            return src;
        }

        /// <summary>
        /// Dropping the cache before raising the change means the next read of AvailableDefs
        /// rebuilds it from current commands.
        /// </summary>
        public void NotifyAvailableDefs()
        {
            this._availableDefs = null;
            NotifyPropertyChanged("AvailableDefs");
        }

        /// <summary>
        /// Built on first read from GetAddSubcommands and reused until NotifyAvailableDefs clears
        /// it. Entries are ordered by the AvailableDefsName key.
        /// </summary>
        public SortedDictionary<AvailableDefsName, GroupDef> AvailableDefs
        {
            get
            {
                if (_availableDefs != null)
                {
                    return _availableDefs;
                }
                _availableDefs = new SortedDictionary<AvailableDefsName, GroupDef>();
                Command[] commands = GetAddSubcommands();

                foreach (Command com in commands)
                {
                    // Menu commands are flattened one level, so each leaf add command is grouped
                    // on its own.
                    if (com.CommandType == CommandType.Menu)
                    {
                        foreach (Command com2 in com.SubCommands)
                        {
                            GroupAvailableDef(com2, _availableDefs);
                        }
                    }
                    else
                    {
                        GroupAvailableDef(com, _availableDefs);
                    }
                }
                return _availableDefs;
            }
        }

        /// <summary>
        /// Picks a group name for one add command, files the command under it, and then adds the
        /// matching existing items.
        /// </summary>
        private void GroupAvailableDef(Command command, SortedDictionary<AvailableDefsName, GroupDef> list)
        {
            ChildItemDef src = GetFromCommand(command);
            // пропускаем группы, они никогда не нужны
            if (src.ItemType.Is(CommonItems.GroupItem))
            {
                return;
            }
            ChildItemDef parentDef;
            ItemInstance defInstance = GetOrCreateParent(src, out parentDef, true);
            string grName = src.MenuGroupDisplayName;
            // When no holder instance exists but a parent definition does, the parent definition's
            // name replaces even a MenuGroupDisplayName.
            if (defInstance == null && parentDef != null)
            {
                grName = parentDef.DisplayNameOrTypeName;
            }
            // The holder's name is used only if it is a different item; this item's own name would
            // not tell groups apart.
            if (grName == null && defInstance != null && defInstance != ItemInstance)
            {
                grName = defInstance.DisplayName;
            }
            // Fallbacks continue in order: type display name, then the command's display name.
            if (grName == null)
            {
                grName = src.ItemType.DisplayName;
            }
            if (grName == null)
            {
                grName = command.DisplayName;
            }
            GroupDef group = list.Where(c => c.Key.Name == grName).Select(c => c.Value).FirstOrDefault();
            if (group == null)
            {
                group = new GroupDef();
                if (defInstance != null)
                {
                    // FullPath is taken from the holder of the first command that creates the
                    // group. Later commands with the same name keep it.
                    group.FullPath = defInstance.FullName;
                }
                list.Add(new AvailableDefsName(grName), group);
            }
            group.AddCommands.Add(command);
            AddGroupDefChilds(command, src, grName, list);
        }

        /// <summary>
        /// Builds the add commands, nesting them into named menus only when there is more than one
        /// menu group. Example: defs A and B in group X, C ungrouped, D in group Y gives a count of
        /// 2. Building yields [X(A,B), C, Y(D)], and the final stable sort puts menus first: [X, Y,
        /// C].
        /// </summary>
        public Command[] GetAddSubcommands()
        {
            List<Command> subCommands = new List<Command>();
            IEnumerable<ChildItemDef> availableDefs = GetAvailableChildDefs(true, true);
            if (availableDefs != null)
            {
                // Количество групп меню, в которых будут команды вставки
                int menuGroupDisplayNameCount = 0;

                // Starts from the number of distinct non-empty menu group names. Each
                // InsertFromList definition that will produce its own entries is added to this
                // below.
                menuGroupDisplayNameCount = availableDefs.Where(c => !string.IsNullOrEmpty(c.MenuGroupDisplayName)).Select(c => c.MenuGroupDisplayName).Distinct().Count();

                foreach (var def in availableDefs)
                {
                    if (def.InsertFromList != null)
                    {
                        // A list definition adds one to the count if some source group has several
                        // items, or if it may not fall back to a plain add.
                        if (HasManySubCommands(def))
                        {
                            menuGroupDisplayNameCount++;
                        }
                        else
                        {
                            if (!def.InsertFromList.AllowUntypedIfEmpty)
                            {
                                menuGroupDisplayNameCount++;
                            }
                        }
                    }
                }
                foreach (ChildItemDef def in availableDefs)
                {
                    bool insertSimpleCommand = true;
                    if (def.InsertFromList != null)
                    {
                        // List-based definitions that find sources replace the plain AddItem with
                        // one command per source. If none are found and untyped insertion is not
                        // allowed, the definition yields no command at all.
                        Command[] subFromListCommands = GetInsertFromListCommands(def, menuGroupDisplayNameCount);
                        if (subFromListCommands.Any())
                        {
                            subCommands.AddRange(subFromListCommands);
                            insertSimpleCommand = false;
                        }
                        else
                        {
                            if (!def.InsertFromList.AllowUntypedIfEmpty)
                            {
                                insertSimpleCommand = false;
                            }
                        }
                    }
                    if (insertSimpleCommand)
                    {
                        Command com = new Command() { CommandName = "AddItem", CommandParameter = def, DisplayName = def.RealDisplayName };
                        // With a single menu group, nesting would only add a level, so grouped
                        // commands stay flat.
                        if (!string.IsNullOrEmpty(def.MenuGroupDisplayName) && menuGroupDisplayNameCount > 1)
                        {
                            Command c = subCommands.Where(c1 => c1.DisplayName == def.MenuGroupDisplayName).FirstOrDefault();
                            if (c == null)
                            {
                                c = new Command
                                {
                                    CommandName = "AddItem",
                                    CommandType = CommandType.Menu,
                                    DisplayName = def.MenuGroupDisplayName,
                                    SubCommands = new Command[] { com }
                                };
                                subCommands.Add(c);
                            }
                            else
                            {
                                // The command is appended only when the command matched by display
                                // name already has a SubCommands array.
                                if (c.SubCommands != null)
                                {
                                    var subList = new List<Command>(c.SubCommands);
                                    subList.Add(com);
                                    c.SubCommands = subList.ToArray();
                                }
                            }
                        }
                        else
                        {
                            subCommands.Add(com);
                        }
                    }
                }
            }
            // Меню выводится первыми
            return subCommands.OrderBy(c => c.CommandType == CommandType.Menu ? 0 : 1).ToArray();
        }

        /// <summary>
        /// Collects every source item the definition's list sources find for this item and buckets
        /// them by the ungrouped name of their group parent ("" when the parent is not a group).
        /// True if any bucket holds more than one item.
        /// </summary>
        private bool HasManySubCommands(ChildItemDef def)
        {
            if (def.InsertFromList.ListSources != null)
            {
                var result = new List<ItemInstance>();
                foreach (var listSource in def.InsertFromList.ListSources)
                {
                    result.AddRange(listSource.FindMultiple(ItemInstance, ItemInstance));
                }

                var byTypeDefGroups = result.GroupBy(item => item.Parent.ItemType.Is(CommonItems.GroupItem) ? item.Parent.UngroupedName : "").ToArray();
                foreach (var byTypeDefGroup in byTypeDefGroups)
                {
                    string[] names = byTypeDefGroup.Select(source => source.DisplayName).ToArray();

                    // names has one entry per item, with duplicates kept, so this tests the item
                    // count of the bucket.
                    if (names.Length > 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates one InsertInheratedCopy command per source item, bucketed the same way as
        /// HasManySubCommands. Each InsertCommand carries the definition, the source and the
        /// display-name format.
        /// </summary>
        private Command[] GetInsertFromListCommands(ChildItemDef def, int menuGroupDisplayNameCount)
        {
            var subCommands = new List<Command>();
            if (def.InsertFromList.ListSources != null)
            {
                string parentDisplayName = def.RealDisplayName;
                var result = new List<ItemInstance>();
                foreach (var listSource in def.InsertFromList.ListSources)
                {
                    result.AddRange(listSource.FindMultiple(ItemInstance, ItemInstance));
                }

                var byTypeDefGroups = result.GroupBy(item => item.Parent.ItemType.Is(CommonItems.GroupItem) ? item.Parent.UngroupedName : "").ToArray();
                foreach (var byTypeDefGroup in byTypeDefGroups)
                {
                    Command[] commands = byTypeDefGroup.Select(source => new Command
                    {
                        CommandName = "InsertInheratedCopy",
                        CommandParameter = new InsertCommand { ItemDef = def, Source = source, DisplayNameFormat = def.InsertFromList.DisplayNameFormat },
                        DisplayName = source.DisplayName
                    }).ToArray();

                    // A bucket with several items becomes a submenu only when the whole menu has
                    // several groups. Example: def "Widget", key "Charts" gives the submenu
                    // "Widget Charts"; key "" gives just "Widget".
                    if (commands.Count() > 1 && menuGroupDisplayNameCount > 1)
                    {
                        subCommands.Add(
                            new Command
                            {
                                CommandType = CommandType.Menu,
                                CommandName = "ItemsManagement.InsertFromList",
                                CommandParameter = def,
                                SubCommands = commands,

                                DisplayName = parentDisplayName + (byTypeDefGroup.Key == "" ? "" : (" " + byTypeDefGroup.Key))
                            });
                    }
                    else
                    {
                        // Flat commands can be prefixed with the definition's name, so "Pie"
                        // becomes "Widget Pie".
                        if (def.InsertFromList.AddTypePrefix)
                        {
                            foreach (var command in commands)
                            {
                                command.DisplayName = parentDisplayName + " " + command.DisplayName;
                            }
                        }
                        subCommands.AddRange(commands);
                    }
                }
            }
            return subCommands.ToArray();
        }

        /// <summary>
        /// Lists the definitions from ItemPositionForChildItems that may be offered here. With both
        /// flags set, definitions that are not browsable or fail CanInsertNewItem for the
        /// controlling parent are dropped.
        /// </summary>
        public IEnumerable<ChildItemDef> GetAvailableChildDefs(bool checkCanInsertNew = true, bool checkBrowsable = true)
        {
            ItemPositionData pos = ItemPositionForChildItems;
            if (pos.ItemDef == null || pos.ItemDef.ChildItems == null)
            {
                // Null, not an empty list, when no child definitions exist; callers must check for
                // it.
                return null;
            }
            List<ChildItemDef> ret = new List<ChildItemDef>();
            foreach (var childDef in pos.ItemDef.ChildItems)
            {
                if(checkBrowsable && !childDef.Browsable)
                {
                    continue;
                }
                if (checkCanInsertNew && !CanInsertNewItem(pos.ControllingParent, childDef))
                {
                    continue;
                }
                ret.Add(childDef);
            }
            return ret;
        }

        /// <summary>
        /// Same source as GetAvailableChildDefs but without filtering, and also null when nothing
        /// is defined.
        /// </summary>
        public IEnumerable<ChildItemDef> GetChildDefs()
        {
            ItemPositionData pos = ItemPositionForChildItems;
            if (pos.ItemDef == null || pos.ItemDef.ChildItems == null)
            {
                return null;
            }
            return pos.ItemDef.ChildItems;
        }

        /// <summary>
        /// Checks run in order. FixedCount always forbids insertion; an explicit CanInsert rule
        /// then allows it and skips the read-only, count and condition checks.
        /// </summary>
        public bool CanInsertNewItem(ItemInstance controllingParent, ChildItemDef def)
        {
            if (def.FixedCount)
            {
                return false;
            }
            if ((def.Rules & ChildItemDef.ManagementRules.CanInsert) != 0)
            {
                return true;
            }
            if (IsFilterReadOnly(true))
            {
                return false;
            }
            if (!CanInsertNewChildDef(def))
            {
                return false;
            }
            // The condition is asked with the controlling parent, this item and the definition;
            // the third argument is passed as null.
            if (def.Condition != null && !def.Condition.CanInsert(controllingParent, ItemInstance, null, def))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Without MaxCount there is no limit. Otherwise the limit is evaluated for this item and
        /// compared with the existing children of that definition: with a max of 3 and 3 children,
        /// insertion is refused.
        /// </summary>
        private bool CanInsertNewChildDef(ChildItemDef def)
        {
            if (def.MaxCount != null)
            {
                var childs = GetExistingChilds(def, false);
                int max = (int)def.MaxCount.GetValue(ItemInstance);
                if (childs.Count >= max)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
