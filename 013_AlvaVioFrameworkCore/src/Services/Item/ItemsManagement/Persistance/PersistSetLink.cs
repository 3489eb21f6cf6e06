using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Сохраняемый список условий прикрепления связей к дочернему объекту
    /// </summary>
    public class PersistSetLink
    {
        /// <summary>
        /// Способ определения условия прикрепления
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public ChildItemDef.SetLinkConditionType ConditionType;

        /// <summary>
        /// Путь для поиска локального объекта
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string LocalPath = ".";

        /// <summary>
        /// Путь для поиска внешнего объекта
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string OuterPath = ".";

        /// <summary>
        /// Наименование типа прикрепляемой связи
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string LinkType;

        /// <summary>
        /// Направление связи
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public LinkDirection LinkDirection;

        /// <summary>
        /// Путь для выборки внешних объектов
        /// </summary>
        [global::System.Xml.Serialization.XmlAttribute]
        public string Filter;

        /// <summary>
        /// Условие
        /// </summary>
        public string Condition;

        /// <summary>
        /// Создать объект для выполнения
        /// </summary>
        public ChildItemDef.SetLinkDef CreateObject(ItemType contextItemType)
        {
            // The link type is always looked up, even when the attribute is absent. Filter and
            // Condition become null when they are omitted.
            return new ChildItemDef.SetLinkDef
            {
                ConditionType = this.ConditionType,
                Filter = this.Filter != null ? ItemXPath.Parse(this.Filter, contextItemType) : null,
                LocalPath = this.LocalPath,
                OuterPath = this.OuterPath,
                LinkType = TypesManager.Instance.GetLinkType(this.LinkType),
                LinkDirection = this.LinkDirection,
                Condition = this.Condition != null ? new AlvaVio.Framework.Core.Services.Item.ValueProvider.ExpressionItemValueProvider(this.Condition, typeof(bool), false) : null
            };
        }
    }
}
