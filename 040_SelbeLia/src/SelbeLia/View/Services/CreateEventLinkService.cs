/*
 * Decides whether an event can be linked to a dropped item and, when asked, adds the matching
 * event action through ViewService.AddEventAction. CreateLink first moves the event into target,
 * refuses identifier subtypes, then picks the action by the other item's type: program unit,
 * method, ExecMnemoType or variable. AddDropCommands offers two drop commands cloned from
 * "CreateIOLinkService.SetLink". Their parameters carry the "OpenWindow" and "OpenDialog"
 * modifiers that CreateLink compares when it builds a window action.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using AlvaVio.Framework.Core.Services.Base;
using SelbeLia.View.Common;
using SelbeLia.View.Properties;
using SelbeLia.Scheme.Services.ValueType;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library.Persistence;
using SelbeLia.Scheme.Types;
using AlvaVio.Library;

namespace SelbeLia.View.Services
{
    using Resources = SelbeLia.View.Properties.Resources;
    /// <summary>
    /// Сервис обработки перетаскивания переменных и событий
    /// </summary>
    [DisplayName("Сервис создания связей события")]
    [Description("Перехватывает и обрабатывает Drop и DragOver с проверкой правил создания связей событий")]
    [Browsable(false)]
    [AlvaVio.Framework.Core.Services.ServiceDefinition(typeof(CreateIOLinkServiceConfig))]
    public class CreateEventLinkService : BaseCreateIOLinkService
    {
        /// <summary>
        /// проверка создания связи
        /// </summary>
        /// <param name="source">Первый узел</param>
        /// <param name="target">Второй узел</param>
        /// <param name="createLink">Создавать ли связь, или просто проверить валидность</param>
        /// <param name="modifier">Тип связи</param>
        /// <returns>Возможно ли создание связи</returns>
        public override bool CreateLink(ItemInstance source, ItemInstance target, bool createLink, string modifier)
        {
            // Dragging an event onto a method and a method onto an event both end with target as
            // the event, so the checks below handle one direction only.
            if (source.ItemType.Is(ViewTypes.Event)) // Переносим событие назначения в target для упрощения проверок
            {
                var tmp = target;
                target = source;
                source = tmp;
            }

            // If neither item is an event, no branch runs and the method returns false.
            if (target.ItemType.Is(ViewTypes.Event))
            {
                // The four identifier checks come before the type dispatch, so an identifier item
                // is refused even if its type would match a branch below.
                if (source.SubTypeName == "EventID")
                {
                    // Нельзя перетащить на идентификатор
                    return false;
                }


                if (source.SubTypeName == "WindowID")
                {
                    // Нельзя перетащить на идентификатор
                    return false;
                }

                if (source.SubTypeName == "FrameID")
                {
                    // Нельзя перетащить на идентификатор
                    return false;
                }

                if (source.SubTypeName == "ControlID")
                {
                    // Нельзя перетащить на идентификатор
                    return false;
                }

                // Both a program unit type and a program unit declaration inside an object lead to
                // a call-program action.
                if (source.ItemType.Is(SchemeTypes.POUType) || source.ItemType.Is(SchemeTypes.POUDeclarationInObject))
                {
                    // In check mode (createLink false) a supported pair returns true; in create
                    // mode the action is added and execution falls through to the final return.
                    if (createLink)
                    {
                        // The event is passed as the owner of the action and the source as the
                        // item it refers to, with a resource string as the action's label.
                        ViewService.AddEventAction(ViewTypes.CallProgramAction, target, source, Resources.CreateEventLinkService_CreateLink_Программа);
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (source.ItemType.Is(ViewTypes.Method))
                {
                    if (createLink)
                    {
                        ViewService.AddEventAction(ViewTypes.CallMethodAction, target, source, Resources.CreateEventLinkService_CreateLink_Метод);
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (source.ItemType.Is(ViewTypes.ExecMnemoType))
                {
                    if (createLink)
                    {
                        // Only the exact modifiers "OpenWindow" and "OpenDialog" create an action;
                        // any other modifier, including null, adds nothing.
                        if (modifier == "OpenWindow")
                        {
                            ViewService.AddEventAction(ViewTypes.OpenWindowAction, target, source, Resources.CreateEventLinkService_CreateLink_Окно);
                        }
                        else if (modifier == "OpenDialog")
                        {
                            ViewService.AddEventAction(ViewTypes.OpenDialogAction, target, source, Resources.CreateEventLinkService_CreateLink_Окно);
                        }

                    }
                    else
                    {
                        // The check does not look at the modifier, so any ExecMnemoType source is
                        // reported as linkable.
                        return true;
                    }
                }
                else if (source.ItemType.Is(SchemeTypes.Var))
                {
                    if (createLink)
                    {
                        ViewService.AddEventAction(ViewTypes.SetParameterAction, target, source, Resources.CreateEventLinkService_CreateLink_Приемник);
                    }
                    else
                    {
                        return true;
                    }
                }
                
            }
            // Reached for unsupported pairs and also after an action has been added, because the
            // creating branches do not return.
            return false;
        }

        /// <summary>
        /// Проверка возможности создания связи для команды перетаскивания
        /// </summary>
        /// <param name="inst">массив узлов, к которым будем создавать связь</param>
        protected override void AddDropCommands(List<DropCommand> commands, ItemInstance[] inst)
        {
            // If the base command is not found, no drop commands are added.
            Command c = FindCommand("CreateIOLinkService.SetLink");
            if(c != null)
            {
                // Each entry is a separate clone, so its DisplayName and Order can be set without
                // changing the shared command.
                Command c1 = (Command)c.Clone();
                c1.DisplayName = Resources.Вставить_действие_Открыть_окно;
                c1.CommandGroup = Resources.ViewService_AddCreate_Вставить;
                // Order 1 and 2 keep "open window" ahead of "open dialog" within the same command
                // group.
                c1.Order = 1;

                // The parameter is a lazy sequence with one IOSetLinkParams per dropped instance,
                // each tagged "OpenWindow", the value CreateLink compares.
                commands.Add(new DropCommand { Command = c1, Parameter = inst.Select(item => new IOSetLinkParams(item, "OpenWindow")), Processor = this });

                // A fresh clone is taken, so the first entry keeps its own name and order.
                c1 = (Command)c.Clone();
                c1.DisplayName = Resources.Вставить_действие_Открыть_диалог;
                c1.CommandGroup = Resources.ViewService_AddCreate_Вставить;
                c1.Order = 2;

                // Same instances as above, tagged "OpenDialog" so that CreateLink adds an
                // open-dialog action.
                commands.Add(new DropCommand { Command = c1, Parameter = inst.Select(item => new IOSetLinkParams(item, "OpenDialog")), Processor = this });
            }

        }
    }
}
