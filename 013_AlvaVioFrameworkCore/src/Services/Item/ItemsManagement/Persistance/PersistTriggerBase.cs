/*
 * Base for persisted triggers: subclasses build their runtime trigger in CreateObject and can call
 * InitObject to copy the settings every trigger shares. InitObject converts the Conditions group
 * into a MultiCondition, copies Extension, and loads the property and link definitions. It passes
 * contextPath only to the property definitions.
 */
using System.Linq;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Item.LinksManagement.Persistance;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base;
using System.ComponentModel;
using System.ComponentModel.Design;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Сохраняемый триггер
    /// </summary>
    public abstract class PersistTriggerBase
    {
        /// <summary>
        /// Создать объект для выполнения
        /// </summary>
        public abstract TriggerBase CreateObject(ItemType itemType, string contextPath);

        /// <summary>
        /// Новые значения свойств
        /// </summary>
        [XmlElement("Property")]
        public PersistPropertyDef[] PropertyDefs { get; set; }

        /// <summary>
        /// Новые связи
        /// </summary>
        [XmlElement("Link")]
        public PersistLinkDef[] LinkDefs { get; set; }

        /// <summary>
        /// Условие срабатывания
        /// </summary>
        [XmlElement("Conditions")]
        [DisplayName("Условия")]
        public PersistMultiCondition Conditions { get; set; }

        /// <summary>
        /// Путь относительно расположения предка до объекта, информация у которого изменилась
        /// </summary>
        [XmlAttribute]
        public string Extension { get; set; }

        /// <summary>
        /// Collections are replaced only when the persisted array exists, so absent Property or
        /// Link elements leave the trigger's own defaults; Extension is copied even when null.
        /// </summary>
        protected virtual void InitObject(TriggerBase trigger, ItemType itemType, string contextPath)
        {
            if (this.Conditions != null)
            {
                // PersistMultiCondition.CreateObject always returns a MultiCondition, so the cast
                // holds.
                trigger.Conditions = (MultiCondition)this.Conditions.CreateObject();
            }

            trigger.Extension = this.Extension;

            if (this.PropertyDefs != null)
            {
                // A fresh list is created on each call, dropping any properties the trigger
                // already held; each definition is loaded with contextPath, in XML order.
                trigger.Properties = new global::System.Collections.Generic.List<PropertyDef>();
                trigger.Properties.AddRange(this.PropertyDefs.Select(item => item.Load(contextPath)));
            }

            if (this.LinkDefs != null)
            {
                // Links are rebuilt the same way, but their definitions load without the context
                // path.
                trigger.Links = new global::System.Collections.Generic.List<LinkDef>();
                trigger.Links.AddRange(this.LinkDefs.Select(item => item.Load()));
            }
        }
    }
}
