using System;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Item.LinksManagement.Persistance;
using AlvaVio.Library;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Сохраняемый триггер на создание и перенос объекта на уровень предка в соответствии с определенной измененной связью
    ///    (это может быть, например, уровень библиотеки или узла структуры)
    /// </summary>
    public class PersistInsertInheritorTrigger : PersistTriggerBase
    {
        #region Свойства типа объекта триггера

        /// <summary>
        /// Наименование типа связи с предком
        /// </summary>
        [XmlAttribute]        
        public string LinkToAncestor { get; set; }

        /// <summary>
        /// Наименование типа объекта, на который повлияло прикрепление связи
        /// </summary>
        [XmlAttribute]        
        public string AncestorTypeName;

        /// <summary>
        /// Путь к объекту предка
        /// </summary>
        [XmlAttribute]        
        public string AncestorPath { get; set; }

        /// <summary>
        /// Направление связи
        /// </summary>
        [XmlAttribute]        
        public LinkDirection LinkDirection;

        /// <summary>
        /// Наименование типа связи с промежуточным объектом
        /// </summary>
        [XmlAttribute]        
        public string LinkToIntermediate { get; set; }

        /// <summary>
        /// Наименование типа объекта, на который указывает связь
        /// </summary>
        [XmlAttribute]        
        public string IntermediateTypeName;

        /// <summary>
        /// Путь к типу объекта, на который указывает связь
        /// </summary>
        [XmlAttribute]        
        public string IntermediatePath;

        /// <summary>
        /// Наименование свойства предка
        /// </summary>
        [XmlAttribute]        
        public string PropertyName { get; set; }

        /// <summary>
        /// Имя свойства предка должно иметь указанное значение
        /// </summary>
        [XmlAttribute]        
        public string PropertyValue { get; set; }

        /// <summary>
        /// Путь для вставки дочернего элемента
        /// </summary>
        [XmlAttribute]
        public string InsertPath;

        #endregion

        /// <summary>
        /// Resolves every named type, link and property for the inheritor trigger, then applies the
        /// shared trigger settings.
        /// </summary>
        public override TriggerBase CreateObject(ItemType itemType, string contextPath)
        {
            var trigger = new InsertInheritorTrigger();

            #region Инициализация
            // Each type, property and link name is resolved only when non-empty; otherwise the
            // matching trigger field stays unset.
            if (!String.IsNullOrEmpty(IntermediateTypeName))
            {
                trigger.IntermediateType = TypesManager.Instance.GetItemType(IntermediateTypeName);
            }

            if (!String.IsNullOrEmpty(AncestorTypeName))
            {
                trigger.AncestorType = TypesManager.Instance.GetItemType(AncestorTypeName);
            }

            if (!String.IsNullOrEmpty(PropertyName))
            {
                trigger.PropertyType = TypesManager.Instance.GetPropertyType(PropertyName);
            }

            if (!String.IsNullOrEmpty(LinkToAncestor))
            {
                trigger.LinkToAncestor = TypesManager.Instance.GetLinkType(LinkToAncestor);
            }

            // The direction is always copied, so a missing attribute gives the enum's default
            // value.
            trigger.LinkDirection = this.LinkDirection;

            if (!String.IsNullOrEmpty(LinkToIntermediate))
            {
                trigger.LinkToIntermediate = TypesManager.Instance.GetLinkType(LinkToIntermediate);
            }

            trigger.PropertyValue = this.PropertyValue;
            // These paths are passed on as raw strings, unlike AncestorPath, which is parsed.
            trigger.IntermediatePath = this.IntermediatePath;
            trigger.InsertPath = this.InsertPath;

            if (!String.IsNullOrEmpty(AncestorPath))
            {
                // The ancestor path is parsed without a context item type, not relative to the
                // trigger's item type.
                trigger.AncestorPath = ItemXPath.Parse(AncestorPath, null);
            }
            #endregion

            // Shared conditions, property values and links are applied last, on top of the fields
            // set above.
            this.InitObject(trigger, itemType, contextPath);
            return trigger;
        }
    }
}
