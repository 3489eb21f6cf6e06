using System.Linq;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Сохраняемое правило вставки дочерних элементов с использованием списка
    /// </summary>
    public class PersistInsertFromList
    {
        /// <summary>
        /// Список возможных выборов
        /// </summary>
        [global::System.Xml.Serialization.XmlElement("ListSource")]
        public string[] ListSources;

        /// <summary>
        /// Опция, разрешающая вставку без типа, если выборка результаты выборки пусты
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public bool AllowUntypedIfEmpty;

        /// <summary>
        /// Опция, разрешающая добавлять префикс имени типа к наименованию вставляемого элемента
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public bool AddTypePrefix;

        /// <summary>
        /// Формат вывода наименования вставляемого объекта
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string DisplayNameFormat;

        /// <summary>
        /// Создать объект для выполнения
        /// </summary>
        public ChildItemDef.InsertFromListDef Load(ItemType contextItemType)
        {
            // The flags and the display format are copied as they are; only the list sources need
            // parsing.
            ChildItemDef.InsertFromListDef insertFromList = new ChildItemDef.InsertFromListDef();

            insertFromList.AllowUntypedIfEmpty = AllowUntypedIfEmpty;
            insertFromList.AddTypePrefix = AddTypePrefix;
            insertFromList.DisplayNameFormat = this.DisplayNameFormat;
            if (ListSources != null)
                insertFromList.ListSources = ListSources.Select(s => ItemXPath.Parse(s, contextItemType)).ToArray();

            return insertFromList;
        }
    }
}
