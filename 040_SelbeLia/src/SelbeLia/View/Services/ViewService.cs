using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Scheme.Common;
using SelbeLia.View.Common;

namespace SelbeLia.View.Services
{
    /// <summary>
    /// Сервис окна (мнемосхемы): узлы параметров, элементов и связей окна, поиск окон объекта и контроллера.
    /// </summary>
    [ServiceDefinition(typeof(ViewServiceConfig))]
    [DisplayName("Сервис окна")]
    public class ViewService : ItemService
    {
        /// <summary>
        /// Группа визуализации контроллера (GroupHMI)
        /// </summary>
        public const string VisualizationGroupRefName = "GroupHMI";

        /// <summary>
        /// Узел окна с заданным RefName
        /// </summary>
        public ItemInstance GetNode(string refName)
        {
            return ItemInstance.FindChildByRefName(refName);
        }

        public ItemInstance ParametersNode => GetNode(ViewRefNames.Parameters);

        public ItemInstance DeclarationsNode => GetNode(ViewRefNames.Declarations);

        public ItemInstance ElementsNode => GetNode(ViewRefNames.Elements);

        public ItemInstance ConnectionsNode => GetNode(ViewRefNames.Connections);

        public ItemInstance EventsNode => GetNode(ViewRefNames.Events);

        public ItemInstance ResourcesNode => GetNode(ViewRefNames.Resources);

        /// <summary>
        /// Тип окна (объявление, на которое ссылается использование), null у нетипизированного окна
        /// </summary>
        public ItemInstance ElementType => ItemInstance.FollowLink(CommonLinks.Reference).FirstOrDefault();

        /// <summary>
        /// Элементы, по которым строится окно: у типизированного окна элементы его типа
        /// </summary>
        public ItemInstance TranslatorElementsNode => ElementType?.FindChildByRefName(ViewRefNames.Elements) ?? ElementsNode;

        /// <summary>
        /// Виртуальные свойства окна (сервис PropBagService)
        /// </summary>
        public VirtualPropertiesContainer Properties => ItemInstance.GetService<PropBagService>()?.Properties;

        /// <summary>
        /// Ближайшее окно, в котором лежит элемент (или сам элемент, если он окно)
        /// </summary>
        public static ItemInstance FindParentMnemo(ItemInstance item)
        {
            return item?.FindParent(ViewTypes.ExecMnemoType);
        }

        /// <summary>
        /// Самое внешнее окно, в котором лежит элемент
        /// </summary>
        public static ItemInstance FindTopParentMnemo(ItemInstance item)
        {
            return item?.FindTopParent(ViewTypes.ExecMnemoType);
        }

        public static ItemInstance GetVisualizationGroup(ItemInstance controller)
        {
            return controller?.FindChildByRefName(VisualizationGroupRefName);
        }

        /// <summary>
        /// Загрузочное окно контроллера
        /// </summary>
        public static ItemInstance GetMainScreen(ItemInstance controller)
        {
            return GetVisualizationGroup(controller)?.FindChildByRefName(ViewRefNames.MainScreen);
        }

        /// <summary>
        /// Ресурсы (изображения, видео, звуки) контроллера
        /// </summary>
        public static ItemInstance GetControllerMediaNode(ItemInstance controller)
        {
            return GetVisualizationGroup(controller)?.FindChildByRefName(ViewRefNames.Resources);
        }

        /// <summary>
        /// Окна узла: у контроллера из его группы визуализации, у объекта из его ресурсов
        /// </summary>
        public static ItemInstanceCollection GetObjectViews(ItemInstance obj)
        {
            ItemInstance views = obj.ItemType.Is(SelbeLiaTypes.Controller)
                ? GetVisualizationGroup(obj)?.FindChildByRefName(ViewRefNames.Mnemoschemes)
                : obj.FindChildByRefName(ViewRefNames.Resources)?.FindChildByRefName(ViewRefNames.Mnemoschemes);
            return new ItemInstanceCollection(views == null
                ? Enumerable.Empty<ItemInstance>()
                : views.GetChildElements(ViewTypes.ExecMnemoType, false, int.MaxValue));
        }

        /// <summary>
        /// Сообщение генератора кода для окна сообщений
        /// </summary>
        public static SystemMessage GetMessage(string message)
        {
            return new SystemMessage { Type = MessageType.Error, Message = message };
        }

        /// <summary>
        /// Добавляет в событие действие заданного типа и связывает его параметр с именем parameterName с источником
        /// </summary>
        public static ItemInstance AddEventAction(ItemType actionType, ItemInstance eventItem, ItemInstance source, string parameterName)
        {
            ItemInstance action = eventItem.ManagementService.InsertChild(actionType);
            ItemInstance parameter = action?.Childs.FirstOrDefault(c => c.DisplayName == parameterName);
            ItemInstance connections = FindParentMnemo(eventItem)?.GetService<ViewService>()?.ConnectionsNode;
            if (parameter != null && connections != null)
                eventItem.ProjectInstance.ManagementService.AddLinkAsItemInstance(connections, ViewTypes.ViewConnection,
                    SchemeLinks.InLink, SchemeLinks.OutLink, source, parameter);
            return action;
        }
    }
}
