using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Сохраняемые опции управления видимостью дочерних элементов
    /// </summary>
    public class PersistManagementFilter
    {
        /// <summary>
        /// Наименование свойства доступа только на чтение
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string DefaultReadOnly;

        /// <summary>
        /// Фиксированность набора дочерних элементов
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string FixedChildsList;

        /// <summary>
        /// Создать объект для выполнения
        /// </summary>
        public ManagementFilter Load(ItemsManagementConfig config, ItemType contextItemType)
        {
            // Each option is set only when its attribute is non-empty; otherwise the filter keeps
            // its defaults.
            ManagementFilter filter = new ManagementFilter();
            if (!string.IsNullOrEmpty(DefaultReadOnly))
            {
                // The read-only value is parsed as a bool provider, so it may be a constant or an
                // expression evaluated against the context type.
                filter.DefaultReadOnly = ItemValueProvider.Parse(DefaultReadOnly, typeof(bool), contextItemType);
            }

            if (!string.IsNullOrEmpty(FixedChildsList))
            {
                // bool.Parse throws a FormatException on any text other than "true" or "false",
                // which stops the load.
                filter.FixedChildsList = bool.Parse(FixedChildsList);
            }

            return filter;
        }
    }
}
