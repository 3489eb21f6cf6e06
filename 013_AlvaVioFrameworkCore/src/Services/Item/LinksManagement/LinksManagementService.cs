/*
 * Keeps an item's links to other project items in line with the link definitions in this service's
 * configuration. Once attached, it handles item events: it supplies an extended display name from
 * the first forward link, raises that name again when links or a linked item's name change, and
 * links a newly created item to its configured default items. During drag-over it offers set-link
 * drop commands for the definitions that fit every dragged item, in the direct and the inverse
 * direction, and may pass the event on to a default child. Commands run through OnItemDrop and
 * SetLink, which check CanConnect, drop conflicting links when a reconnect is needed and add the
 * link inside an undo transaction; subcommands list links that can be removed or visited, and
 * inherit targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Properties;
using System.Collections;
using AlvaVio.Library.Gui;

namespace AlvaVio.Framework.Core.Services.Item.LinksManagement {
    /// <summary>
    /// Item service loaded with LoadOrder 30 and configured by LinksManagementServiceConfig; as
    /// IPropertiesObjectProvider it hands out a LinksPropertiesObject wrapping itself.
    /// </summary>
    [DisplayName("Отношения")]
    [ServiceDefinition(typeof(LinksManagementServiceConfig), LoadOrder = 30)]
    public class LinksManagementService : ItemService, IPropertiesObjectProvider
    {
        /// <summary>
        /// Weight for the ExtendedDisplayName value. A request whose current weight is at most 150
        /// gets this service's suffix at weight 150; a heavier value already set is left alone.
        /// </summary>
        private const int ValueWeight = 150;

		/// <summary>
		/// Hides the base Config with a typed view; the explicit cast throws InvalidCastException
		/// if ServiceConfig holds some other config type.
		/// </summary>
		private new LinksManagementServiceConfig Config
		{
			get { return (LinksManagementServiceConfig) ServiceConfig; }
		}

		protected override void OnInstanceAttached()
        {
            // The link handlers read Config.Links, so they are subscribed only when definitions
            // exist.
            if (Config.Links != null)
            {
                ItemInstance.ItemChanged += ItemInstance_ItemChanged;
                ItemInstance.PropertyRequested += ItemInstance_PropertyRequested;
                ItemInstance.ItemLinkChanged += ItemInstance_ItemLinkChanged;
            }

            // Subscribed even without definitions, so items linking to this one still get their
            // suffix refreshed.
            ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;

            // Drag-over commands are offered only when the instance has a drop target service.
            var dropService = Instance.DropTargetService;
            if (dropService != null)
            {
                dropService.DragOver += ServOnDragOver;
            }
        }

        /// <summary>
        /// Items that point at this item show its FullName in their suffix, so a DisplayName change
        /// raises ExtendedDisplayName on each link source whose target is this item. The
        /// recorded-action flag is passed on unchanged.
        /// </summary>
        void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            if (e.PropertyType == CommonProperties.DisplayName)
            {
                // ToArray takes a snapshot, so handlers that change links while being notified do
                // not disturb the enumeration.
                foreach (var linkInstance in ItemInstance.LinksExceptOwn.ToArray())
                {
                    if (linkInstance.Target == ItemInstance)
                    {
                        linkInstance.Source.OnPropertyChanged(CommonProperties.ExtendedDisplayName, null, null, e.IsRecordedAction);
                    }
                }
            }
        }

        /// <summary>
        /// Adding or removing a non-Own link can change which forward link supplies the suffix, so
        /// ExtendedDisplayName is raised again, marked as a recorded action.
        /// </summary>
        void ItemInstance_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if(e.Action == NotifyItemLinkChangedAction.AddLink || e.Action == NotifyItemLinkChangedAction.RemovedLink)
                if(e.LinkType != CommonLinks.Own)
                    ItemInstance.OnPropertyChanged(CommonProperties.ExtendedDisplayName, null, null, true);
        }

        public void ServOnDragOver(object sender, DragEventArgs e)
        {
            // A drag with no items produces no commands and no effects.
            if (e.Data == null || e.Data.Length == 0)
                return;

            // Every drop entry is a copy of this command; if it cannot be found, nothing is
            // offered.
            var cmd = FindCommand("LinksManagement.SetLink");
            if (cmd == null)
                return;

            //Команды прямой привязки
            bool isEmpty;
            // The result holds definitions that every dragged item can use; isEmpty stays true
            // only when the items share no manual-connect definition at all, whether or not it can
            // connect.
            var availableDropDefs = GetAvailableDropDefs(e.Data, out isEmpty);
            int cmdOrder = 0;
            foreach (var def in availableDropDefs)
            {
                // When several items are dragged, a definition is skipped if the dragged items
                // would be the targets of a SingleTarget type (Forward) or the sources of a
                // SingleSource type (Backward). Example: dragging 3 items onto a Forward
                // SingleTarget definition offers nothing for it; dragging 1 item offers it.
                if (e.Data.Length <= 1 || !((def.Direction == LinkDirection.Forward && def.Type.SingleTarget) || (def.Direction == LinkDirection.Backward && def.Type.SingleSource)))
                {
                    var dropCommand = new DropCommand
                    {
                        Parameter = new LinkDropCommandParam { Items = e.Data, LinkDef = def },
                        Processor = this
                    };
                    dropCommand.Command = cmd;
                    // The found command is cloned before Order and DisplayName change, so each
                    // entry has its own copy and the shared command keeps its values.
                    dropCommand.Command = (Command)dropCommand.Command.Clone();
                    // cmdOrder is not reset between the direct and the inverse loop. The entries
                    // therefore keep one running order: the first gets +0, the next +1, and so on.
                    dropCommand.Command.Order += cmdOrder++;
                    // An explicit SetDisplayName on the definition replaces the connect template
                    // text.
                    dropCommand.Command.DisplayName = def.SetDisplayName ?? def.Type.FormatDisplayName(LinkType.DisplayTemplateType.ConnectTemplate, ItemInstance, e.Data, def.Direction);

                    e.Commands.Add(dropCommand);

                    // OR keeps any effects that other drag handlers already set.
                    e.Effects |= DragDropEffects.Link;
                }
            }

            //Команды обратной привязки
            if (isEmpty || Config.AllowBackward)
            {
                // Inverse definitions are looked up only when the items share no manual-connect
                // definition here, or when the configuration allows backward links.
                var availableInverseDropDefs = GetAvailableInverseDropDefs(e.Data);
                if (availableInverseDropDefs.Count > 0)
                {
                    foreach (var def in availableInverseDropDefs)
                    {
                        // These definitions belong to the dragged items' services, where this item
                        // is the other end, so the single-end check is mirrored.
                        if (e.Data.Length <= 1 || !((def.Direction == LinkDirection.Backward && def.Type.SingleTarget) || (def.Direction == LinkDirection.Forward && def.Type.SingleSource)))
                        {
                            var dropCommand = new DropCommand
                            {
                                Parameter = new LinkDropCommandParam { Items = e.Data, LinkDef = def, Inverse = true },
                                Processor = this
                            };
                            dropCommand.Command = cmd;
                            dropCommand.Command = (Command)dropCommand.Command.Clone();
                            dropCommand.Command.Order += cmdOrder++;
                            // The template gets the reversed direction, because the definition
                            // describes the link from the dragged item's side.
                            dropCommand.Command.DisplayName = def.SetDisplayName ?? def.Type.FormatDisplayName(LinkType.DisplayTemplateType.ConnectTemplate, ItemInstance, e.Data, def.Direction == LinkDirection.Forward ? LinkDirection.Backward : LinkDirection.Forward);

                            e.Effects |= DragDropEffects.Link;

                            e.Commands.Add(dropCommand);
                        }
                    }
                }
            }

            //Команды привязки вложенных элементов
            if (Config.LinkChilds)
            {
                // Only the first ordered child whose "SelbeLia.Var.IsDefault" is true and that has
                // this service takes part. Its entries are added to the same event arguments, with
                // its own order count starting again from 0.
                var defaultCh = ItemInstance.OrderedChilds.FirstOrDefault(c => c.GetPropertyValue<bool>("SelbeLia.Var.IsDefault") && c.GetService<LinksManagementService>() != null);
                if (defaultCh != null)
                {
                    var linkSrv = defaultCh.GetService<LinksManagementService>();
                    if (linkSrv != null)
                    {
                        // The child's own LinkChilds setting may pass the event further down the
                        // tree.
                        linkSrv.ServOnDragOver(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Supplies the ExtendedDisplayName value, and only for requests about the Value attribute.
        /// </summary>
        private void ItemInstance_PropertyRequested(ItemInstance sender, PropertyRequestedEventArgs e)
        {
            if (e.PropertyDefAttribute != PropertyDefAttribute.Value)
                return;

            // The request's weight must be at most this service's weight, so a heavier supplier's
            // value is never replaced.
            if (e.PropertyType == CommonProperties.ExtendedDisplayName &&
                e.ValueWeight <= ValueWeight)
            {
                // Definitions are tried in configuration order, and only Forward ones count. The
                // first one that has a linked item wins, even if later definitions also have
                // links.
                foreach (var def in Config.Links)
                {
                    if (def.Direction == LinkDirection.Forward)
                    {
                        var linkedItems = e.Item
                            .FollowLink(def.Type, def.Direction);
                        var linkedItem = linkedItems.FirstOrDefault();
                        if (linkedItem != null)
                        {
                            // Example: a forward link to an item whose FullName is "A.B" sets the
                            // value " [A.B]" at weight 150. The links are followed from e.Item,
                            // the requested item.
                            e.SetValue(" [" + linkedItem.FullName + "]", ValueWeight, e.Item);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the item is created. Each definition with a DefaultOtherItemRefPath resolves
        /// that path from the project root and tries to link to the result.
        /// </summary>
        private void ItemInstance_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
        {
            if (e.Action == NotifyItemChangedAction.Create &&
                Config.Links != null)
            {
                foreach (var def in Config.Links)
                {
                    if (!String.IsNullOrEmpty(def.DefaultOtherItemRefPath))
                    {
                        var refItem = ProjectInstance.RootItem.FindChildByRefName(def.DefaultOtherItemRefPath);
                        // An unresolved path or a path that resolves to this item itself is
                        // skipped.
                        if (refItem != null && refItem != ItemInstance)
                        {
                            var source = def.Direction == LinkDirection.Forward ? ItemInstance : refItem;
                            var target = def.Direction == LinkDirection.Forward ? refItem : ItemInstance;
                            bool needReconnect;
                            // Only the link type's CanConnect is consulted here, not this
                            // service's Conditions or OnCheckLinkAdd checks. A link that would
                            // need a reconnect is not added, so creating an item never breaks
                            // existing links.
                            if (def.Type.CanConnect(source, target, out needReconnect) && !needReconnect)
                            {
                                ProjectInstance.ManagementService.AddLink(def.Type, source, target);
                            }
                        }
                    }
                }
            }
        }

        #region IPropertiesObjectProvider Members

        /// <summary>
        /// Each read builds a new wrapper around this service.
        /// </summary>
        public object PropertiesObject
        {
            get { return new LinksPropertiesObject(this); }
        }

        public PropertyDescriptor FindProperty(string name)
        {
            throw new NotSupportedException();
        }

        #endregion

        public override Command[] GetSubcommands(Command command)
        {
            switch (command.CommandName)
            {
                // Lists one removal entry for each non-Own link that may be removed by hand.
                case "LinksManagement.RemoveLink":
                    var removeCommands = new List<Command>();
                    foreach (var linkInstance in ItemInstance.LinksExceptOwn)
                    {
                        // Links with a VirtualItem are always listed; the others need
                        // ManualDisconnect permission.
                        if (linkInstance.VirtualItem == null)
                        {
                            var otherItem = linkInstance.GetOtherItem(ItemInstance);
                            // The permission comes from the first definition on this side matching
                            // the other item's type and direction. If there is none, the other
                            // item's definition matching this type, seen from its side, is used;
                            // only then does the link type's own flag apply. The ?. lets an item
                            // without this service fall through to the link type.
                            var linkDef = FindLinkDefs(otherItem.ItemType, linkInstance.GetDirection(ItemInstance)).FirstOrDefault() ??
                                otherItem.GetService<LinksManagementService>()?.FindLinkDefs(ItemInstance.ItemType, linkInstance.GetDirection(otherItem)).FirstOrDefault();

                            if (linkDef != null)
                            {
                                if (!linkDef.ManualDisconnect)
                                    continue;
                            }
                            else
                            {
                                if (!linkInstance.LinkType.ManualDisconnect)
                                    continue;
                            }

                        }

                        removeCommands.Add(new Command
                            {
                                CommandName = "LinksManagement.RemoveLink",
                                CommandParameter = linkInstance,
                                DisplayName = linkInstance.DisplayName
                            });
                    }
                    return removeCommands.ToArray();
                // Builds one navigation entry per distinct target name, taken from the VirtualItem
                // or else the other item.
                case "LinksManagement.GotoLink":
                    var gotoCommands = new List<Command>();
                    var items = new List<ItemInstance>() {ItemInstance};
                    // The list holds only this item, so the outer loop runs once.
                    foreach (var item in items)
                    {
                        foreach (var linkInstance in item.LinksExceptOwn)
                        {
                            var linkName = (linkInstance.VirtualItem ?? linkInstance.GetOtherItem(ItemInstance)).FullName;
                            var existsCommand =
                                gotoCommands.Where(c => c.DisplayName == linkName).FirstOrDefault();

                            // Entries whose name is already present are skipped, so the first link
                            // with a given name is the one kept.
                            if (existsCommand == null)
                                gotoCommands.Add(new Command
                                {
                                    CommandName = "LinksManagement.GotoLink",
                                    CommandParameter = linkInstance,
                                    DisplayName = linkName,
                                });
                        }
                    }
                    return gotoCommands.ToArray();
                // The parameter is a '/'-separated path passed to GetInheritItems; a null
                // parameter gives an empty list.
                case "Inherit":
                    List<Command> cmds = new List<Command>();
                    if (command.CommandParameter == null)
                        return cmds.ToArray();
                    var inheritItems = GetInheritItems(ItemInstance, command.CommandParameter.ToString());
                    foreach (var inheritItem in inheritItems)
                    {
                        // For each resolved item, every manual-connect definition that can connect
                        // gives one entry.
                        var inheritDef = GetAvailableDropDefs(inheritItem.Key, true);
                        foreach (var def in inheritDef)
                        {
                            // The entry name is the path label alone when one definition fits,
                            // otherwise "label:definition".
                            cmds.Add(new Command
                            {
                                CommandName = "Inherit",
                                CommandParameter = new LinkDropCommandParam { Items = new ItemInstance[] { inheritItem.Key }, LinkDef = def },
                                DisplayName = inheritDef.Count == 1 ? inheritItem.Value : string.Format("{0}:{1}", inheritItem.Value, def),
                            });
                        }
                    }

                    return cmds.ToArray();
            }
            // Other commands are answered by the base service.
            return base.GetSubcommands(command);
        }

        /// <summary>
        /// The RemoveLink string form is "LinkType[,Direction[,Type1|Type2]]". It returns true when
        /// at least one item linked in that direction matches any listed type; without a type list,
        /// any linked item counts.
        /// </summary>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            if (command == "LinksManagement.RemoveLink" && commandParameter is string)
            {
                // Example: "T,Backward,A|B" checks items linked to this one by T in the Backward
                // direction whose type is A or B.
                var pars = ((string)commandParameter).Split(',');
                var dir = LinkDirection.Forward;
                ItemType[] filters = null;
                if (pars.Length > 1)
                {
                    // The result is not checked; on a failed parse, Enum.TryParse sets dir to the
                    // enum's zero value rather than keeping Forward.
                    Enum.TryParse(pars[1], out dir);
                }

                if (pars.Length > 2)
                {
                    filters = pars[2].Split('|').Select(s => TypesManager.Instance.GetItemType(s.Trim())).ToArray();
                }

                // The link type is looked up by the first segment as given, without trimming.
                var linkType = TypesManager.Instance.GetLinkType(pars[0]);
                foreach (var otherItem in ItemInstance.FollowLink(linkType, dir))
                {
                    if (otherItem != null && (filters == null || filters.Length == 0 ||
                        filters.Any(type => otherItem.ItemType.Is(type))))
                    {
                        return true;
                    }
                }

                return false;
            }
            return base.CanExecuteCommand(command, commandParameter);
        }

        /// <summary>
        /// SetLink and Inherit take a LinkDropCommandParam, a child ref name or an ItemInstance; a
        /// name or item with no usable definition returns null and changes nothing.
        /// </summary>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "LinksManagement.SetLink":
                case "Inherit":
                    LinkDropCommandParam param = commandParameter as LinkDropCommandParam;
                    // A string is resolved only among this item's children, by ref name.
                    if (param == null && commandParameter is string)
                    {
                        var tempItem = ItemInstance.FindChildByRefName((string) commandParameter);
                        if (tempItem == null)
                            return null;

                        // The manual-connect check is off here, so called-in commands can link
                        // through definitions that are not offered on drag.
                        var linkDef = GetAvailableDropDefs(tempItem, false).FirstOrDefault();
                        if (linkDef == null)
                            return null;

                        param = new LinkDropCommandParam {Items = new[] {tempItem}, LinkDef = linkDef};
                    }
                    // Runs only if no param was built above.
                    if (param == null && commandParameter is ItemInstance)
                    {
                        var item = (ItemInstance) commandParameter;
                        var linkDef = GetAvailableDropDefs(item, false).FirstOrDefault();
                        if (linkDef == null)
                            return null;

                        param = new LinkDropCommandParam { Items = new[] { item }, LinkDef = linkDef }; ;
                    }


                    // Any other parameter type, or null, throws ArgumentException.
                    if (param == null)
                        throw new ArgumentException();

                    OnItemDrop(param);
                    break;

                // The string form uses the same syntax as CanExecuteCommand and removes every
                // matching link; any other parameter must be the LinkInstance from a RemoveLink
                // subcommand.
                case "LinksManagement.RemoveLink":
                    if (commandParameter is string)
                    {
                        ItemType[] filters = null;
                        var pars = ((string) commandParameter).Split(',');
                        var dir = LinkDirection.Forward;
                        if (pars.Length > 1)
                        {
                            Enum.TryParse(pars[1], out dir);
                        }
                        if (pars.Length > 2)
                        {
                            filters = pars[2].Split('|').Select(s => TypesManager.Instance.GetItemType(s.Trim())).ToArray();
                        }
                        var linkType = TypesManager.Instance.GetLinkType(pars[0]);
                        var otherItems = ItemInstance.FollowLink(linkType, dir);
                        // ToArray takes a snapshot, because each DeleteLink changes the links
                        // being followed.
                        foreach (var otherItem in otherItems.ToArray())
                        {
                            if (otherItem != null && (filters == null || filters.Length == 0 ||
                                filters.Any(type => otherItem.ItemType.Is(type))))
                            {
                                DeleteLink(linkType, otherItem, dir);
                            }
                        }
                    }
                    else
                    {
                        // The direction is taken from this item's side of the link, so DeleteLink
                        // puts source and target back in the right order.
                        var linkInstance = (LinkInstance) commandParameter;
                        DeleteLink(linkInstance.LinkType, linkInstance.GetOtherItem(ItemInstance), linkInstance.GetDirection(ItemInstance));
                    }
                    break;

                // Moves to the VirtualItem when the link has one, otherwise to the other item.
                case "LinksManagement.GotoLink":
                    var link = (LinkInstance) commandParameter;
                    ProjectInstance.GotoInstance(link.VirtualItem ?? link.GetOtherItem(ItemInstance));
                    break;
            }
            // Every handled and unhandled command returns null.
            return null;
        }

        /// <summary>
        /// Each pair holds an item and a definition of that item's own service. That service runs
        /// SetLink with this item, all inside one transaction named after the items. Null returns
        /// false; an exception rolls back and is rethrown.
        /// </summary>
        public bool OnItemInverseDrop(List<Pair<ItemInstance, LinkDef>> pairs)
        {
            if (pairs == null)
                return false;

            Transaction transaction = null;
            try
            {
                transaction = ItemInstance.ActionManager.CreateTransaction(
                    "Установка отношений для: " + ActionManager.GetElementsString(pairs.Select(c => c.First)));

                // The cursor change lasts for the whole loop and the commit.
                using (new CursorChanger(false))
                {
                    foreach (var pair in pairs)
                    {
                        // The SetLink handler accepts a LinkDropCommandParam, a string or an
                        // ItemInstance.
                        var managementService = pair.First.GetService<LinksManagementService>();

                        // SetLink's handler takes LinkDropCommandParam, a string or an
                        // ItemInstance, so the pair is passed as a LinkDropCommandParam.
                        ItemCommandsPresenterService.ExecuteCommand(managementService, "LinksManagement.SetLink",
                            new LinkDropCommandParam { Items = new[] { ItemInstance }, LinkDef = pair.Second });
                    }
                    transaction.Commit();
                }
            }
            catch (Exception)
            {
                if (transaction != null)
                    transaction.Rollback();
                throw;
            }
            return true;
        }

        public bool OnItemDrop(LinkDropCommandParam param)
        {
            if (param == null)
                return false;

            Transaction transaction = null;
            try
            {
                // A single item opens no outer transaction; SetLink already opens its own for each
                // link.
                if (param.Items.Length > 1)
                    transaction = ItemInstance.ActionManager.CreateTransaction(
                        "Установка отношений для: " + ActionManager.GetElementsString(param.Items));

                foreach (var otherItem in param.Items)
                {
                    if (otherItem != null)
                    {
                        // In inverse mode, LinkDef belongs to the dragged item's service, so that
                        // service links back to this item.
                        if (!param.Inverse)
                        {
                            SetLink(param.LinkDef, otherItem);
                        }
                        else
                        {
                            var linksManagementService = otherItem.GetService<LinksManagementService>();
                            linksManagementService.SetLink(param.LinkDef, ItemInstance);
                        }
                    }
                }
                if (transaction != null)
                    transaction.Commit();
            }
            catch (Exception)
            {
                if (transaction != null)
                    transaction.Rollback();
                throw;
            }

            return true;
        }

        /// <summary>
        /// Returns the definitions whose OtherItem type the given type Is (so derived types match),
        /// optionally limited to one direction. The query is evaluated lazily over Config.Links.
        /// </summary>
        public IEnumerable<LinkDef> FindLinkDefs(ItemType itemType, LinkDirection? direction = null)
        {
            if (Config.Links == null)
                return new List<LinkDef>();

            return Config.Links.Where(def1 => itemType.Is(def1.OtherItem) &&
                (direction != null ? def1.Direction == direction : true));
        }

        /// <summary>
        /// Overload for callers that do not need the unfiltered list.
        /// </summary>
        private List<LinkDef> GetAvailableDropDefs(ItemInstance item, bool checkManualConnect = true)
        {
            List<LinkDef> allDefs;
            return GetAvailableDropDefs(item, checkManualConnect, out allDefs);
        }

        /// <summary>
        /// allDefs receives the type-matching definitions that pass the manual-connect filter; the
        /// result keeps only those for which CanConnect succeeds. A non-empty allDefs with an empty
        /// result means the types fit but every connection was refused.
        /// </summary>
        private List<LinkDef> GetAvailableDropDefs(ItemInstance item, bool checkManualConnect, out List<LinkDef> allDefs)
        {
            allDefs = new List<LinkDef>();
            if (Config.Links == null)
                return new List<LinkDef>();

            allDefs = FindLinkDefs(item.ItemType).Where(def => !checkManualConnect || def.Type.ManualConnect).ToList();
            if (allDefs.Count == 0)
                return allDefs;

            var result = new List<LinkDef>();
            foreach (var def in allDefs)
            {
                bool needReconnect;
                if (CanConnect(def, item, out needReconnect))
                    result.Add(def);
            }
            return result;
        }

        /// <summary>
        /// Intersects the results over all items, so only definitions valid for every dragged item
        /// remain. Example: item 1 allows {A, B} and item 2 allows {B, C}, which gives {B}.
        /// </summary>
        private List<LinkDef> GetAvailableDropDefs(ItemInstance[] items, out bool isEmpty)
        {
            isEmpty = true;
            if (items == null || items.Length == 0)
                return new List<LinkDef>();

            HashSet<LinkDef> result = null;
            HashSet<LinkDef> resultAll = null;


            foreach (var item in items)
            {
                List<LinkDef> allDefs;
                var availableDropDefs = GetAvailableDropDefs(item, true, out allDefs);
                if (result == null)
                    result = new HashSet<LinkDef>(availableDropDefs);
                else
                    result.IntersectWith(availableDropDefs);
                if (resultAll == null)
                    resultAll = new HashSet<LinkDef>(allDefs);
                else
                    resultAll.IntersectWith(allDefs);
            }

            // isEmpty is decided by the intersection of the unfiltered lists, not by the
            // connectable result.
            if (resultAll != null && resultAll.Count > 0)
                isEmpty = false;

            // The loop runs at least once here, so result is set; each call inside returns a
            // list.
            return result.ToList();
        }

        /// <summary>
        /// For each dragged item, its own service is asked which of its definitions can link to
        /// this item, and the answers are intersected.
        /// </summary>
        private List<LinkDef> GetAvailableInverseDropDefs(ItemInstance[] items)
        {
            if (items == null || items.Length == 0)
                return new List<LinkDef>();

            HashSet<LinkDef> result = null;
            foreach (var item in items)
            {
                var managementService = item.GetService<LinksManagementService>();
                // One dragged item without this service makes the whole inverse set empty.
                if (managementService == null)
                    return new List<LinkDef>();

                var availableDropDefs = managementService.GetAvailableDropDefs(ItemInstance);
                if (result == null)
                    result = new HashSet<LinkDef>(availableDropDefs);
                else
                    result.IntersectWith(availableDropDefs);
            }

            // The intersection is reversed before it is returned.
            return result.Reverse().ToList();
        }

        /// <summary>
        /// A definition may connect only if all four checks pass: the link type's check, the
        /// definition's Conditions, and OnCheckLinkAdd on both items. needReconnect comes from the
        /// type's check.
        /// </summary>
        private bool CanConnect(LinkDef linkDef, ItemInstance otherItem, out bool needReconnect)
        {
            bool canConnect;
            // Source and target are ordered by the definition's direction: Forward makes this item
            // the source.
            if (linkDef.Direction == LinkDirection.Forward)
                canConnect = linkDef.Type.CanConnect(ItemInstance, otherItem, out needReconnect);
            else
                canConnect = linkDef.Type.CanConnect(otherItem, ItemInstance, out needReconnect);

            if (!canConnect)
            {
                return false;
            }

            // A null comparison result is treated as failure, just like false.
            if (linkDef.Conditions != null)
            {
                var conditionCompareResult = linkDef.Conditions.CheckItem(ItemInstance, otherItem);
                if (!conditionCompareResult.HasValue || !conditionCompareResult.Value)
                    return false;
            }

            if (!ItemInstance.OnCheckLinkAdd(linkDef.Type, linkDef.Direction, otherItem))
                return false;
            // The other item sees the link from its own end, so it is checked with the reversed
            // direction.
            if (!otherItem.OnCheckLinkAdd(linkDef.Type, linkDef.Direction == LinkDirection.Backward ? LinkDirection.Forward : LinkDirection.Backward, ItemInstance))
                return false;
            return true;
        }

        /// <summary>
        /// Does nothing when CanConnect fails. Otherwise it adds the link in one transaction, first
        /// removing the links that the new one would conflict with when needReconnect is set.
        /// </summary>
        public void SetLink(LinkDef linkDef, ItemInstance otherItem)
        {
            bool needReconnect;
            if (!CanConnect(linkDef, otherItem, out needReconnect)) return;

            using (var transaction = ItemInstance.ActionManager.CreateTransaction(Resources.LinksManagementService_SetLink_Установка_отношения))
            {
                var source = linkDef.Direction == LinkDirection.Forward ? ItemInstance : otherItem;
                var target = linkDef.Direction == LinkDirection.Forward ? otherItem : ItemInstance;

                // These deletions share the transaction with the add, so undo restores the old
                // links along with it.
                if (needReconnect)
                {
                    // For a SingleSource type, every existing source of the target is unlinked;
                    // for a SingleTarget type, every existing target of the source is unlinked.
                    // ToList takes a snapshot before the deletions.
                    if (linkDef.Type.SingleSource)
                        foreach (var linkedItem in target.FollowLink(linkDef.Type, LinkDirection.Backward).ToList())
                            ProjectInstance.DeleteLink(linkDef.Type, linkedItem, target, false);

                    if (linkDef.Type.SingleTarget)
                        foreach (var linkedItem in source.FollowLink(linkDef.Type, LinkDirection.Forward).ToList())
                            ProjectInstance.DeleteLink(linkDef.Type, source, linkedItem, false);
                }
                // The transaction is committed with the tooltip text of the new link.
                ProjectInstance.ManagementService.AddLink(linkDef.Type, source, target);

                transaction.Commit(linkDef.Type.FormatDisplayName(LinkType.DisplayTemplateType.TooltipTemplate, source, target));
            }
        }


        /// <summary>
        /// Looks first for this item's definition of the type that matches the other item's type
        /// and the direction. Otherwise it uses the other item's definition from the opposite side
        /// and lets that service set the link. Example: A has no Forward T definition for B's type,
        /// so B's Backward T definition for A's type is used.
        /// </summary>
        public void SetLink(LinkType linkType, ItemInstance otherItem, LinkDirection? direction = null)
        {
            var linkDef = Config.Links.Find(def =>
                def.Type == linkType && (direction == null || direction == def.Direction) &&
                otherItem.ItemType.Is(def.OtherItem));
            if (linkDef != null)
            {
                SetLink(linkDef, otherItem);
                return;
            }

            // The direction test is inverted because the other service sees the link from the
            // other end.
            var managementService = otherItem.GetService<LinksManagementService>();
            linkDef = managementService.Config.Links.Find(def =>
               def.Type == linkType && (direction == null || direction != def.Direction) &&
               ItemInstance.ItemType.Is(def.OtherItem));
            // Throws when neither side describes the link type.
            if (linkDef == null)
                throw new ArgumentException("Тип отношения " + linkType + " не описан у " + ItemInstance);

            managementService.SetLink(linkDef, ItemInstance);
        }

        /// <summary>
        /// Removes one link inside a transaction whose name comes from the tooltip text; the
        /// direction decides which item is the source.
        /// </summary>
        public void DeleteLink(LinkType linkType, ItemInstance otherItem, LinkDirection direction)
        {
            string actionName = "Разорвать " +
                ActionManager.ComposeActionName(direction == LinkDirection.Forward
                    ? linkType.FormatDisplayName(LinkType.DisplayTemplateType.TooltipTemplate, ItemInstance, otherItem)
                    : linkType.FormatDisplayName(LinkType.DisplayTemplateType.TooltipTemplate, otherItem, ItemInstance), ItemInstance);

            using (var transaction = ItemInstance.ActionManager.CreateTransaction(actionName, true))
            {
                // Forward means this item is the source of the link being removed.
                if (direction == LinkDirection.Forward)
                    ProjectInstance.DeleteLink(linkType, ItemInstance, otherItem, false);
                else
                    ProjectInstance.DeleteLink(linkType, otherItem, ItemInstance, false);

                transaction.Commit();
            }
        }


        /// <summary>
        /// Carries a drop: the dragged items and the chosen definition. Inverse means the
        /// definition belongs to each dragged item's service, which links to this item.
        /// </summary>
        public class LinkDropCommandParam
        {
            public ItemInstance[] Items;
            public LinkDef LinkDef;
            public bool Inverse;
        }

        public static Dictionary<ItemInstance, string> GetInheritItems(ItemInstance itemInstance, string path)
        {
            var refPaths = path.Split('/');
            var table = new Dictionary<ItemInstance, string>();
            foreach (var refPath in refPaths)
            {
                GetItems(itemInstance, table, refPath);
            }
            
            return table;
        }

        /// <summary>
        /// Applies one path segment to the table in place.
        /// </summary>
        static void GetItems(ItemInstance itemInstance, Dictionary<ItemInstance, string> insts, string path)
        {
            // "Root" adds the project root without clearing the table; Dictionary.Add throws if
            // the root is already present.
            if (path == "Root")
            {
                insts.Add(itemInstance.ProjectInstance.RootItem, "");
                return;
            }

            var result = new Dictionary<ItemInstance, string>();
            // "*" replaces every entry with all of its children. Labels are joined with '.', so a
            // child "C" under label "A.B" becomes "A.B.C".
            if (path == "*")
            {
                foreach (var inst in insts.ToArray())
                {
                    foreach(var childItem in inst.Key.Childs)
                    {
                        var name = childItem.DisplayName;
                        if (!string.IsNullOrEmpty(inst.Value))
                            name = inst.Value + "." + name;
                        // Add throws ArgumentException if the same child is reached twice.
                        result.Add(childItem, name);
                    }
                }

                // The table is cleared and refilled rather than replaced, because callers hold the
                // same dictionary.
                insts.Clear();
                foreach (var r in result)
                {
                    insts.Add(r.Key, r.Value);
                }
                return;
            }

            foreach (var inst in insts.ToArray())
            {
                // Any other segment is a ref name; an entry without such a child drops out, and
                // found children keep the parent's label.
                var child = inst.Key.FindChildByRefName(path);
                if (child != null)
                    result.Add(child, inst.Value);
            }

            insts.Clear();
            foreach(var r in result)
            {
                insts.Add(r.Key, r.Value);
            }
        }


    }
}
