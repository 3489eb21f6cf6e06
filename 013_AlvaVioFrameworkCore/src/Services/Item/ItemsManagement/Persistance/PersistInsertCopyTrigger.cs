/*
 * Converts a persisted insert-copy trigger into an InsertCopyTrigger, resolving the origin type
 * name when one is given.
 */
using System;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.LinksManagement.Persistance;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Сохраняемый триггер вставки копий
    /// </summary>
    public class PersistInsertCopyTrigger : PersistTriggerBase
    {
        /// <summary>
        /// Наименование типа объекта
        /// </summary>
        [XmlAttribute]        
        public string OriginTypeName;

        public override TriggerBase CreateObject(ItemType itemType, string contextPath)
        {
            var trigger = new InsertCopyTrigger();

            // A null or empty OriginTypeName leaves OriginType at the trigger's default instead of
            // asking TypesManager to resolve an empty name.
            if (!String.IsNullOrEmpty(OriginTypeName))
            {
                trigger.OriginType = TypesManager.Instance.GetItemType(OriginTypeName);
            }
            return trigger;
        }
    }
}
