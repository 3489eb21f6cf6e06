using System.ComponentModel;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Сервис диалога редактирования элемента. Базовый сервис диалога не показывает и оставляет элемент
    /// как есть; наследники (например, диалог переменной) показывают свой.
    /// </summary>
    [DisplayName("Сервис диалога")]
    [Description("Редактирование элемента в диалоге")]
    [ServiceDefinition(typeof(DialogServiceConfig))]
    public class DialogService : ItemService
    {
        /// <summary>
        /// Показывает диалог редактирования; false - редактирование отменено
        /// </summary>
        public virtual bool EditDialog(ItemInstance obj, object parameter)
        {
            return true;
        }

        /// <summary>
        /// Есть ли у элемента диалог редактирования
        /// </summary>
        public virtual bool CanEditDialog(ItemInstance obj, object parameter)
        {
            return false;
        }
    }

    [SerializationType(SerializationType.Xml, typeof(PersistDialogServiceConfig))]
    public class DialogServiceConfig : ItemServiceConfig
    {
    }

    [XmlRoot("DialogService")]
    public class PersistDialogServiceConfig : PersistServiceBaseConfig
    {
    }
}
