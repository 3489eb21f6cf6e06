/*
 * Opens the document of the type an item is used as, by following a configurable link from the
 * item to its top-most type. The "OpenType" command routes into OpenUsageType for the service's
 * own visual instance. "OpenChildUsageType" does the same for a child chosen from the subcommands
 * that GetSubcommands builds. GetTopType walks the link chain with a cycle guard and falls back to
 * the enclosing object instance. OpenUsageType derives a context item and path from the source's
 * DocumentContextService, asks the HostService to open the document, then writes that context into
 * the new document's context service.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library.Persistence;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Services.Store;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Сервис документов использования сущностей.
    /// </summary>
    [DisplayName("Сервис документов использования сущностей")]
    [Description("Реализует открытие типа для использования сущностей")]
    [ServiceDefinition(typeof(UsageDocumentServiceConfig))]
    public class UsageDocumentService : VisualService
    {
        /// <summary>
        /// Конфигурация
        /// </summary>
        public new UsageDocumentServiceConfig Config
        {
            get
            {
                // The cast throws InvalidCastException if the service was set up with a
                // configuration of any other type.
                return (UsageDocumentServiceConfig)ServiceConfig;
            }
        }

        /// <summary>
        /// Проверка возможности выполнения команды.
        /// </summary>
        /// <param name="command">Команда.</param>
        /// <returns>Логическое значение, указывающее, следует ли разрешить выполнение команды.</returns>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            // Only "OpenType" has its own check; "OpenChildUsageType" and every other command
            // defer to the base class.
            if (command == "OpenType")
                return CanOpenUsageType();

            return base.CanExecuteCommand(command, commandParameter);
        }

        /// <summary>
        /// Выполнение команды.
        /// </summary>
        /// <param name="command">Команда.</param>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "OpenType":
                    {
                        // Returns the resolved top type, or null when none is found; a non-null
                        // result does not prove that a document was opened.
                        object res = OpenUsageType(VisualInstance);
                        return res;
                    }
                case "OpenChildUsageType":
                    // The callback returns false for a null VisualInstance and otherwise opens
                    // that instance's usage type.
                    List<bool> resList = Command.ExecCommand<VisualInstance, bool>(commandParameter, (param) =>
                      {
                          if (param == null)
                              return false;

                          OpenUsageType(param);
                          return true;
                      }, null, null);

                    break;
            }


            // Reached by "OpenChildUsageType" after its break as well as by unknown commands, so
            // that command also returns whatever the base class returns.
            return base.ExecuteCommand(command, commandParameter);
        }

        public virtual bool CanOpenUsageType()
        {
            // If the project has no SelectionService, the count check is skipped and only the
            // top-type lookup decides.
            SelectionService selectionService = VisualInstance.ProjectInstance.GetService<SelectionService>();
            if (selectionService != null)
            {
                // Выбрано ни одного или этот объект не один выбран.
                if (selectionService.CurrentSelection.Count != 1)
                    return false;
            }

            // The command is allowed exactly when GetTopType resolves a type for this service's
            // item.
            var topType = GetTopType(Config.TypeLink, VisualInstance.ItemInstance);
            
            
            return topType != null;
        }

        /// <summary>
        /// Возвращает верхний тип.
        /// </summary>
        /// <param name="typeLink"></param>
        /// <param name="itemInstance"></param>
        /// <returns></returns>
        private static ItemInstance GetTopType(LinkType typeLink, ItemInstance itemInstance)
        {
            // Records every type visited, so a cyclic chain of links stops instead of looping
            // forever.
            HashSet<ItemInstance> foundTypes = new HashSet<ItemInstance>();

            ItemInstance result;
            // result always holds the last non-null target reached; it is null here only when the
            // item itself has no link.
            var anyResult = result = itemInstance.FollowLink(typeLink).FirstOrDefault();

            // Example: with A->B, B->C and C unlinked, result becomes B and then C, and the loop
            // ends at null. With A->B, B->C and C->B, result becomes B, then C, then B; adding B a
            // second time fails, the loop stops, and B is returned.
            while (anyResult != null &&
                foundTypes.Add(anyResult))
            {
                anyResult = anyResult.FollowLink(typeLink).FirstOrDefault();
                if (anyResult != null)
                    result = anyResult;
            }

            //Надо проверить РОУ = если родитель - ОУ и тип использования - "Сущность"
            if (result == null)
            {
                // Fallback for an unlinked item: take the nearest SelbeLia.ObjectInstance
                // ancestor, follow the same link from it, and pass that target and this item to
                // FindSameChildByRefName, whose result becomes the top type without further
                // walking.
                ItemInstance parentObj = itemInstance.FindParent("SelbeLia.ObjectInstance", false);
                if (parentObj != null)
                {
                    ItemInstance parentExec = parentObj.FollowLink(typeLink).FirstOrDefault();
                    if (parentExec != null)
                    {
                        result = parentObj.FindSameChildByRefName(parentExec, itemInstance);
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// Открыть документ типа использования.
        /// </summary>
        public virtual object OpenUsageType(VisualInstance visualInstance)
        {
            // This may be null when the item has no link; the path then takes the top type's name.
            var linkInstance = visualInstance.ItemInstance.FollowLink(Config.TypeLink).FirstOrDefault();

            // The top type is resolved from the visualInstance argument, so child commands open
            // the child's own type.
            var topType = GetTopType(Config.TypeLink, visualInstance.ItemInstance);
            // If no top type is found, nothing is opened and null is returned. A missing
            // HostService likewise opens nothing but still returns the top type.
            if (topType != null)
            {
                var serv = visualInstance.FindService<HostService>(true);
                if (serv != null)
                {
                    // Programs are opened with an empty context string, and the new document's
                    // context item and path are not overwritten for them.
                    var isProg = ItemTypeChecker.IsProgram(topType);

                    var itemType = visualInstance.ItemInstance.ItemType;
                    // isDefOper marks the source itself as one of three POU declaration kinds.
                    // isFB marks a source whose direct link target is a declaration inside an
                    // object. Both later replace initialItem but leave initialPath as computed.
                    bool isDefOper = itemType.Is(SchemeTypes.POUDeclarationInObject) ||
                        itemType.Is(SchemeTypes.POUDeclaration) ||
                        itemType.Is(SchemeTypes.POUDeclarationInObjectInstance);
                    bool isFB = (linkInstance == null) ? false : (linkInstance.ItemType.Is(SchemeTypes.POUDeclarationInObject));

                    ItemInstance initialItem = null;
                    string initialPath = "";
                    // With no DocumentContextService on the source, initialItem stays null and
                    // initialPath stays empty unless isDefOper or isFB replace the item below.
                    var dcs = visualInstance.FindService<DocumentContextService>(true);
                    // Если источник открытия есть, то используем его для задания контекста
                    if (dcs != null)
                    {
                        // Если нет источника, то контекста пока нет, пробуем его сохранить
                        if (dcs.Item == null)
                        {
                            // Если это обертка анонимной функци, то берем родителя, потому что объявление все равно там, а не внутри обертки
                            if (ItemTypeChecker.IsWrappedFuncUsage(visualInstance.ItemInstance))
                            {
                                var parentPou = visualInstance.ItemInstance.FindParent(SchemeTypes.POUType);
                                initialItem = parentPou;
                                initialPath = CompilePOUHlp.GetAddedFunctionDeclarationName(visualInstance.ItemInstance);
                            }
                            else
                            {
                                // A plain usage without an existing context uses its direct link
                                // target as the item and a null path.
                                initialItem = linkInstance;
                                initialPath = null;
                            }
                        }
                        else
                        {
                            initialItem = dcs.Item;
                            // With an existing context, the item is inherited and the path grows
                            // by one segment. For a context path "P" and a target named "X",
                            // initialPath becomes "P.X". An empty context path gives just "X", or
                            // the added function declaration name for a wrapped function.
                            if (String.IsNullOrEmpty(dcs.Path))
                            {
                                if (ItemTypeChecker.IsWrappedFuncUsage(visualInstance.ItemInstance))
                                {
                                    initialPath = CompilePOUHlp.GetAddedFunctionDeclarationName(visualInstance.ItemInstance);
                                }
                                else
                                {
                                    // linkInstance is null only when the source has no direct
                                    // link, that is when GetTopType used its object-instance
                                    // fallback, so the top type's name is used instead.
                                    initialPath = (linkInstance ?? topType).UngroupedName;
                                }
                            }
                            else
                            {
                                initialPath = dcs.Path + "." + (linkInstance ?? topType).UngroupedName;
                            }
                        }
                    }

                    // These checks run after the context logic, so they override the item chosen
                    // there; isDefOper is tested first and takes precedence over isFB.
                    if (isDefOper)
                    {
                        initialItem = visualInstance.ItemInstance;
                    } else if (isFB)
                    {
                        initialItem = linkInstance;
                    }


                    // Формируем контекст
                    string context = "";
                    if (!isProg)
                    {
                        // The context string is built from the final item and path.
                        context = DocumentContextService.GetFullContextPath(initialItem, initialPath);
                    }

                    // The top type is opened with the computed context and initial item; a null
                    // result skips all context updates.
                    VisualInstance vi = serv.OpenDocument(topType, true, false, context, initialItem);
                    if (vi != null)
                    {
                        // Контекст вновь созданного объекта проставляем в любом случае - так как наследник определял его относительно себя, то для родителя надо будет поменять.
                        if (!isProg)
                        {
                            DocumentContextService dcs3 = vi.GetService<DocumentContextService>();
                            if (dcs3 != null)
                            {
                                // Или родитель исходного объекта, или сам исходный объект
                                dcs3.Item = initialItem;
                                dcs3.Path = initialPath;
                            }
                        }

                        // Для объявления в экземпляре объекта копируем контекст исходного объекта
                        bool isAnonFB = visualInstance.ItemInstance.ItemType.Is(SchemeTypes.POUDeclarationInObjectInstance);
                        // This block runs after the one above. For a declaration in an object
                        // instance, the new document therefore ends with the source item and a
                        // null path.
                        if (isAnonFB)
                        {
                            DocumentContextService dcs2 = vi.GetService<DocumentContextService>();
                            if (dcs2 != null)
                            {
                                dcs2.Item = visualInstance.ItemInstance;
                                dcs2.Path = null;
                            }
                        }

                    }
                }
            }

            // The top type is returned even when the host service is missing or the document did
            // not open.
            return topType;
        }

        /// <summary>
        /// Возвращает дочерние команды.
        /// </summary>
        /// <param name="command">Команда.</param>
        /// <returns>Дочерние команды.</returns>
        public override Command[] GetSubcommands(Command command)
        {
            switch (command.CommandName)
            {
                case "OpenChildUsageType":
                    {
                        var res = new List<Command>();
                        // Builds one subcommand per child of the visual container, each carrying
                        // the child entry as its parameter.
                        foreach (var item in VisualInstance.VisualContainer.Childs)
                        {
                            // Falls back to the item type's display name when the item has none.
                            var dname = item.Value.ItemInstance.DisplayName ?? item.Value.ItemInstance.ItemType.DisplayName;

                            // A child whose display name is already listed is skipped, so the
                            // first child with a given name gets the entry and later ones get
                            // none.
                            if (res.Where(c => c.DisplayName == dname).FirstOrDefault() == null)
                                res.Add(new Command
                                {
                                    CommandName = "OpenChildUsageType",
                                    CommandParameter = item,
                                    DisplayName = dname
                                });
                        }

                        return res.ToArray();
                    }

            }

            // Other command names get the base class's subcommands.
            return base.GetSubcommands(command);
        }
    }


    /// <summary>
    /// Конфигурация сервиса документов использования сущностей.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistUsageDocumentServiceConfig))]
    public class UsageDocumentServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// FromLink связь исполняемых элементов документа
        /// </summary>
        public LinkType TypeLink = CommonLinks.Reference;
    }  
}
