/*
 * Handles drag-and-drop onto a scheme item. When the service is attached to an instance, it
 * subscribes to that instance's DropTargetService; Dispose removes the same three handlers. During
 * drag-over it dry-runs CreateLink on every dragged item and, if all pass, offers SetLink drop
 * commands: one for the whole element and one per array element. After drag-over it replaces the
 * insert-copy and insert-condition commands with the configured create-and-link commands.
 * ExecuteCommand and CanExecuteCommand route command names to these actions through the item's
 * ActionManager, while CreateLink, AddLink and EditConverter return false or null here unless
 * overridden.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using SelbeLia.Scheme.Services.ValueType;
using AlvaVio.Framework.Core.Services;
using SelbeLia.Types;
using TranslatorST;

namespace SelbeLia.Scheme.Services
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// Сервис привязки к устройству
    /// </summary>
    [DisplayName("Базовый сервис создания связей")]
    [Description("Перехватывает и обрабатывает Drop и DragOver с проверкой правил создания связей")]
    [Browsable(false)]
    [ServiceDefinition(typeof(CreateIOLinkServiceConfig))]
    public class BaseCreateIOLinkService : ItemService, IDisposable
    {
        /// <summary>
        /// Item type that both the dragged items and the target are checked against. Being public
        /// and writable, it can be replaced per service instance.
        /// </summary>
        public AlvaVio.Framework.Core.DataModel.Types.ItemType VarType = SchemeTypes.Var;

        /// <summary>
        /// A dragged item must also be of this type before its insert command is swapped in
        /// serv_DragOvered.
        /// </summary>
        public AlvaVio.Framework.Core.DataModel.Types.ItemType VarUsageType = SchemeTypes.UsageParam;

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            // The handlers are attached to the drop target of the instance this service belongs
            // to, so every drag event seen here is aimed at ItemInstance.
            DropTargetService serv = Instance.GetService<DropTargetService>();
            if (serv != null)
            {
                serv.Drop += OnDrop;
                serv.DragOver += serv_DragOverPreview;
                serv.DragOvered += serv_DragOvered;
            }
        }

        private static bool alreadyLogged = false;

        private void serv_DragOvered(object sender, DragEventArgs e)
        {

            // ToList takes a snapshot so that e.Commands can be changed inside the loop when an
            // insert command is replaced.
            foreach (DropCommand item in e.Commands.OfType<DropCommand>().Where(c => c.Command != null && (c.Command.CommandName == "InsertCopy" || c.Command.CommandName == "ItemsManagement.InsertCondition")).ToList())
            {
                // The parameter is either the dragged items themselves or a ConditionCommand that
                // carries them in Source. A command with any other parameter is left as it is.
                var reference = item.Parameter as System.Collections.Generic.IEnumerable<ItemInstance>;
                if (reference == null)
                {
                    ConditionCommand cond = item.Parameter as ConditionCommand;
                    if (cond == null)
                        continue;
                    reference = cond.Source;
                }
                if (reference != null)
                {
                    // Starts true, so an empty source keeps drop true and the swap still happens.
                    bool drop = true;
                    foreach (ItemInstance dropItem in reference)
                    {
                        drop = drop && dropItem.ItemType.Is(VarType) && !ItemInstance.ItemType.Is(VarType);
                        if (!dropItem.ItemType.Is(VarUsageType))
                            drop = false;
                        if (!drop)
                            break;
                    }
                    if (drop)
                    {
                        List<DropCommand> commands = new List<DropCommand>();
                        bool isAdded = false;
                        // Assumes ServiceConfig is a CreateIOLinkServiceConfig; its Commands list
                        // is the set of create-and-link commands offered in place of the insert
                        // command.
                        foreach (Command command in ((CreateIOLinkServiceConfig)ServiceConfig).Commands)
                        {
                            // Each new drop command reuses the original parameter, so the chosen
                            // command later gets the same items or ConditionCommand. Processor is
                            // this service.
                            DropCommand comm = new DropCommand { Command = command, Parameter = item.Parameter, Processor = this };
                            if (CanExecuteCommand(comm.Command.CommandName, item.Parameter))
                            {
                                // A command whose name is already in the list is not added again,
                                // but it still counts as executable, so the original insert
                                // command is removed anyway.
                                var existing = e.Commands.Where(c => c.Command.CommandName == comm.Command.CommandName).FirstOrDefault();
                                isAdded = true;
                                if (existing == null)
                                    commands.Add(comm);
                            }
                        }
                        // The insert command is replaced only when at least one configured command
                        // can execute; otherwise it stays in the list.
                        if (isAdded)
                        {
                            e.Commands.Remove(item);
                            e.Commands.AddRange(commands);
                        }
                    }
                }
            }
            // Without any commands left, the drop is refused by clearing the effects.
            if (e.Commands.Count == 0)
                e.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// Выполнение команд сервиса
        /// </summary>
        /// <param name="command">имя команды</param>
        /// <param name="commandParameter">параметр</param>
        /// <returns>результат выполнения</returns>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            // Unknown command names fall through and return null.
            switch (command)
            {
                case "CreateIOLinkService.SetLink":
                  {
                      // Runs Connect for each IOSetLinkParams, linking its Item to this instance
                      // with the stored modifier. A null entry counts as false.
                      var res = Command.ExecCommand<IOSetLinkParams, bool>(commandParameter, param =>
                      {
                          return param != null ? Connect(param.Item, true, param.SetModifier) : false;
                      }, ItemInstance.ActionManager, Properties.Resources.BaseCreateIOLinkService_ExecuteCommand_Установка_связи);
                  }
                    // The per-item results are not returned; this case returns null after the
                    // links are made.
                    break;
                case "CreateIOLinkService.CreateInOutAndSetLink":
                    return CreateAndSetLink(commandParameter, AccessTypes.InOut);
                case "CreateIOLinkService.CreateInputAndSetLink":
                    return CreateAndSetLink(commandParameter, AccessTypes.Input);
                case "CreateIOLinkService.CreateOutputAndSetLink":
                    return CreateAndSetLink(commandParameter, AccessTypes.Output);
                case "CreateIOLinkService.CreateLocalAndSetLink":
                    // A null access type creates a local declaration: the AccessType property is
                    // not set on the new item.
                    return CreateAndSetLink(commandParameter, (AccessTypes?)null);
                case "CreateIOLinkService.EditConverter":
                    // Accepts source, target and connection, optionally followed by items to copy
                    // to. Any other parameter calls EditConverter with all defaults.
                    if (commandParameter is Tuple<ItemInstance, ItemInstance, ItemInstance> data1)
                    {
                        return EditConverter(data1.Item1, data1.Item2, data1.Item3);
                    }
                    else if (commandParameter is Tuple<ItemInstance, ItemInstance, ItemInstance, ItemInstance[]> data2)
                    {
                        return EditConverter(data2.Item1, data2.Item2, data2.Item3, data2.Item4);
                    }
                    else
                    {
                        return EditConverter();
                    }
            }
            return null;
        }

        /// <summary>
        /// Returns null here; the converter editing is left to overrides.
        /// </summary>
        protected virtual ItemInstance EditConverter(ItemInstance source = null, ItemInstance target = null, ItemInstance connection = null, ItemInstance[] copyTo = null)
        {
            return null;
        }

        /// <summary>
        /// Returns false, so EditConverter is never executable unless this is overridden.
        /// </summary>
        protected virtual bool CanEditConverter()
        {
            return false;
        }

        /// <summary>
        /// Checks whether the management service could insert the dragged items, which every
        /// create-and-link command needs first.
        /// </summary>
        private bool CanCreate(object commandParameter)
        {
            if (commandParameter is ConditionCommand)
                return ItemInstance.ManagementService.CanExecuteCommand("ItemsManagement.InsertCondition", commandParameter);
            else
            {
                // The whole commandParameter, not param, is passed to CanExecuteCommand for each
                // entry. A null entry counts as false.
                var res = Command.ExecCommand<ItemInstance, bool>(commandParameter, param => { return param == null ? false : ItemInstance.ManagementService.CanExecuteCommand("InsertCopy", commandParameter); }, ItemInstance.ActionManager, Properties.Resources.BaseCreateIOLinkService_CanCreate_Создание_параметра);
                if (res == null)
                    return false;
                // True only when no entry reported false.
                return !res.Any(c => c == false);
            }
        }

        /// <summary>
        /// Inserts a copy or a conditional declaration for each dragged item on this instance,
        /// optionally sets its access type, and links the dragged item to the new one.
        /// </summary>
        protected virtual bool CreateAndSetLink(object commandParameter, AccessTypes? access)
        {
            var res = false;
            if (commandParameter is ConditionCommand)
            {
                string desc = "";
                desc = string.Format(Properties.Resources.BaseCreateIOLinkService_CreateAndSetLink_Создание_декларации_в__0__и_связывание_с__1_, ItemInstance.FullName, ActionManager.GetElementsString(((ConditionCommand)commandParameter).Source));
                // All insertions and links for a condition drop run in one transaction, so they
                // are undone as a group.
                using (var transaction = ItemInstance.ActionManager.CreateTransaction(desc))
                {
                    var condition = (ConditionCommand)commandParameter;
                    foreach (var param in condition.Source)
                    {
                        // Each source item is inserted on its own, and its result is linked to
                        // it.
                        var result = ItemInstance.ManagementService.ExecuteCommand<IEnumerable<ItemInstance>>("ItemsManagement.InsertCondition", new ConditionCommand { Command = condition.Command, Condition = condition.Condition, Source = new[] { param }, Inverse = condition.Inverse, ItemDef = condition.ItemDef }, true);
                        if (result != null)
                        {
                            foreach (var r in result)
                            {
                                var srv = r.GetService<ValueTypeService>();
                                // Converts a generic value type on the new item to a specific one.
                                // This happens only in the condition branch.
                                srv.ConvertGenericValueTypeToSpecific();
                                if (access != null)
                                    r.SetProperty(SchemeProperties.AccessType, access);
                                res = CreateLink(param, r, true, "");
                                // Overwrites the link result, so the transaction commits once any
                                // item was inserted, whatever CreateLink returned.
                                res = true;
                            }
                        }
                    }

                    // Rolls back only when no insertion produced a result.
                    if (res)
                        transaction.Commit();
                    else
                        transaction.Rollback();
                }
            }
            else
            {
                // In this branch res ends up as the result of the last CreateLink call, or false
                // when nothing was inserted.
                Command.ExecCommand<ItemInstance, bool>(commandParameter, param =>
                {
                    var result = ItemInstance.ManagementService.ExecuteCommand<IEnumerable<ItemInstance>>("InsertCopy", new[] { param }, true);
                    if (result != null)
                    {
                        foreach (var r in result)
                        {
                            if (access != null)
                                r.SetProperty(SchemeProperties.AccessType, access);
                            res = CreateLink(param, r, true, "");
                        }
                    }
                    return true;
                }, ItemInstance.ActionManager, Properties.Resources.BaseCreateIOLinkService_CreateAndSetLink_Создание_и_связывание_параметра);
            }
            return res;
        }

        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "CreateIOLinkService.SetLink":
                    {
                        // Dry run: CreateLink is called with createLink false to check the link,
                        // and SetLink can execute when it accepts every parameter. A parameter of
                        // another type gives a null result and is refused.
                        var res = Command.ExecCommand<IOSetLinkParams, bool>(commandParameter, param => { if (param == null) return true; return CreateLink(param.Item, ItemInstance, false, param.SetModifier); }, ItemInstance.ActionManager, Properties.Resources.BaseCreateIOLinkService_ExecuteCommand_Установка_связи);
                        // An empty result also passes, because Any finds no false.
                        return res != null && !res.Any(c => c == false);
                    }
                case "CreateIOLinkService.CreateInOutAndSetLink":
                case "CreateIOLinkService.CreateInputAndSetLink":
                case "CreateIOLinkService.CreateOutputAndSetLink":
                case "CreateIOLinkService.CreateLocalAndSetLink":
                    return CanCreate(commandParameter);
                case "CreateIOLinkService.EditConverter":
                    return CanEditConverter();
            }

            return false;
        }

        /// <summary>
        /// Returns false here; the link is never added unless this is overridden.
        /// </summary>
        protected virtual bool AddLink(ItemInstance source, ItemInstance target, bool createLink, string modifier, bool forward = true)
        {
            return false;
        }

        /// <summary>
        /// Called with createLink false as a dry run that only checks the link, and with true to
        /// make it. The base version refuses every link.
        /// </summary>
        public virtual bool CreateLink(ItemInstance source, ItemInstance target, bool createLink, string modifier)
        {
            return false;
        }

        public void OnDrop(object sender, DragEventArgs e)
        {
            var data = e.Data;            
            // A drop with no items does nothing.
            if (data == null || data.Length == 0)
                return;
            foreach (var item in data)
            {
                // Stops at the first item that is not a VarType, or as soon as the target itself
                // is not one. Items before it have already been connected and stay linked.
                if (!item.ItemType.Is(VarType) || !ItemInstance.ItemType.Is(VarType))
                    return;
                Connect(item);
            }
        }

        /// <summary>
        /// Links the dropped item as source to this service's ItemInstance as target, with no
        /// modifier by default.
        /// </summary>
        protected virtual bool Connect(ItemInstance data, bool createLink = true, string modifier = "")
        {
            return CreateLink(data, ItemInstance, createLink, modifier);
        }

        /// <summary>
        /// Добавление команд установки связи перетаскиванием к DropCommand
        /// </summary>
        protected virtual void AddDropCommands(List<DropCommand> commands, ItemInstance[] inst)
        {
            Command command = FindCommand("CreateIOLinkService.SetLink");
            if (command != null)
            {
                // The configured command is cloned so that changing its display name and group
                // does not alter the shared definition.
                Command setLinkCommand = (Command)command.Clone();
                setLinkCommand.DisplayName = Properties.Resources.BaseCreateIOLinkService_serv_DragOverPreview_Связать_с_элементом__ + ItemInstance.DisplayName;
                setLinkCommand.CommandGroup = Resources.BaseCreateIOLinkService_serv_DragOverPreview_СвязатьShort;
                commands.Add(new DropCommand
                {
                    Command = setLinkCommand,
                    Parameter = inst.Select(c => new IOSetLinkParams(c, "")),
                    Processor = this
                });
            }
        }

        private void serv_DragOverPreview(object sender, DragEventArgs e)
        {
            var data = e.Data;
            if (data == null || data.Length == 0)
                return;
            foreach (var item in data)
            {
                // A dry run with createLink false. One refused item cancels the whole preview, so
                // no effect or command is added.
                var value = CreateLink(item, ItemInstance, false, "");
                if (value == false)
                    return;
            }
            Command command = FindCommand("CreateIOLinkService.SetLink");
            if (command != null)
            {
                // Link is added to any effects already present instead of replacing them.
                e.Effects |= DragDropEffects.Link;
                AddDropCommands(e.Commands, e.Data);
                // Array elements of the first dragged item take precedence. The target's own array
                // elements are offered only when that item has no array.
                var service = data.First().GetService<ValueTypeService>();
                ArrayPresenter array = service?.Array;
                if (array != null)
                {
                    foreach (var arr in array.ArrayValuesIdx)
                    {
                        Command setLinkCommand = (Command)command.Clone();
                        setLinkCommand.DisplayName = Properties.Resources.BaseCreateIOLinkService_serv_DragOverPreview_Связать_элемент__ + arr.Name;
                        // The element name is both the command parameter and the modifier in each
                        // IOSetLinkParams, so the link targets that element. For example, two
                        // array elements give two extra commands besides the whole-element one.
                        setLinkCommand.CommandParameter = arr.Name;
                        // The lazy Select runs after the loop, so each command captures its own
                        // element through this local.
                        var arr1 = arr;
                        e.Commands.Add(new DropCommand
                        {
                            Command = setLinkCommand,
                            Parameter = data.Select(c => new IOSetLinkParams(c, arr1.Name)),
                            Processor = this
                        });
                    }
                }
                else
                {
                    service = ItemInstance.GetService<ValueTypeService>();
                    array = service?.Array;
                    if (array != null)
                    {
                        foreach (var setArr in array.ArrayValuesIdx)
                        {
                            Command setArrLinkCommand = (Command) command.Clone();
                            setArrLinkCommand.DisplayName =
                                Properties.Resources.BaseCreateIOLinkService_serv_DragOverPreview_Связать_с_элементом__ + setArr.Name;
                            setArrLinkCommand.CommandParameter = setArr.Name;
                            var setArr1 = setArr;
                            e.Commands.Add(new DropCommand
                            {
                                Command = setArrLinkCommand,
                                Parameter = data.Select(c => new IOSetLinkParams(c, setArr1.Name)),
                                Processor = this
                            });
                        }
                    }
                }
            }
        }

        public virtual void Dispose()
        {
            // Must unsubscribe the same handlers from the same DropTargetService that
            // OnInstanceAttached subscribed to, or the service would keep receiving drag events.
            var serv = Instance.GetService<DropTargetService>();
            if (serv != null)
            {
                serv.Drop -= OnDrop;
                serv.DragOver -= serv_DragOverPreview;
                serv.DragOvered -= serv_DragOvered;
            }
        }
    }

    /// <summary>
    /// Parameter of the SetLink command: the dragged item to link and a modifier. The modifier is
    /// empty for the whole element, or an array element name from the drag-over preview.
    /// </summary>
    public class IOSetLinkParams
    {
        public IOSetLinkParams(ItemInstance item, string modifier)
        {
            Item = item;
            SetModifier = modifier;
        }

        public ItemInstance Item;
        public string SetModifier;
    }
}
