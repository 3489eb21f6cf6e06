/*
 * Converts a persisted trigger group into a MultiTrigger; its XmlElement list maps the Equals,
 * Group, InsertInheritor, InsertCopy and Move elements to their persisted classes. The child
 * triggers are built first with the same item type and context path, nesting through Group
 * elements. Then InitObject applies the group's own conditions and its property and link
 * definitions.
 */
using System.Linq;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.LinksManagement.Persistance;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Сохраняемый триггер, объединяющий несколько дочерних триггеров
    /// </summary>
    public class PersistMultiTrigger : PersistTriggerBase
    {
        /// <summary>
        /// Дочерние триггеры
        /// </summary>
        [XmlElement("Equals", typeof(PersistEqualsTrigger))]
        [XmlElement("Group", typeof(PersistMultiTrigger))]
        [XmlElement("InsertInheritor", typeof(PersistInsertInheritorTrigger))]
        [XmlElement("InsertCopy", typeof(PersistInsertCopyTrigger))]
        [XmlElement("Move", typeof(PersistMoveTrigger))]
        public PersistTriggerBase[] Triggers;

        /// <summary>
        /// Признак применения ко всем дочерним триггерам
        /// </summary>
        [XmlAttribute]
        public bool All;

        public override TriggerBase CreateObject(ItemType itemType, string contextPath)
        {
            var trigger = new MultiTrigger();

            #region Инициализация

            trigger.All = this.All;

            if (this.Triggers != null)
            {
                // Every child receives the group's itemType and contextPath unchanged, and the
                // array keeps XML order; with no child elements, Triggers stays as MultiTrigger
                // sets it.
                trigger.Triggers = this.Triggers.Select(persist => persist.CreateObject(itemType, contextPath)).ToArray();
            }
            #endregion

            // Runs after the children are built and applies the group's own Conditions, Extension,
            // properties and links to the group trigger only.
            this.InitObject(trigger, itemType, contextPath);
            return trigger;
        }
    }
}
