/*
 * Converts a persisted move trigger into a MoveTrigger, resolving the origin type by name when one
 * is given.
 */
using System;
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
    /// Сохраняемый триггер на перемещение до или после определенного типа
    /// </summary>
    public class PersistMoveTrigger : PersistTriggerBase
    {
        /// <summary>
        /// Наименование типа объекта
        /// </summary>
        [XmlAttribute]        
        public string OriginTypeName;

        public override TriggerBase CreateObject(ItemType itemType, string contextPath)
        {
            var trigger = new MoveTrigger();

            // A null or empty OriginTypeName skips the lookup and leaves OriginType as MoveTrigger
            // initializes it; any other name is resolved through TypesManager to an ItemType.
            if (!String.IsNullOrEmpty(OriginTypeName))
            {
                trigger.OriginType = TypesManager.Instance.GetItemType(OriginTypeName);
            }
            return trigger;
        }
    }
}
