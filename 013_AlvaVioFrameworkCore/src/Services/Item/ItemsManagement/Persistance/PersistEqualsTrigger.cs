/*
 * Converts a persisted equality trigger into an EqualsTrigger whose two sides are parsed value
 * providers, with the second side defaulting to a constant true.
 */
using System;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Item.LinksManagement.Persistance;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Сохраняемый триггер сравнения значения свойства
    /// </summary>
    public class PersistEqualsTrigger : PersistTriggerBase
    {
        /// <summary>
        /// Значение 1
        /// </summary>
        [XmlAttribute]
        public string Value1;

        /// <summary>
        /// Значение 2
        /// </summary>
        [XmlAttribute]
        public string Value2;

        /// <summary>
        /// Value1 is parsed against the given item type with no expected value type. When Value2 is
        /// null or empty, the second side becomes a constant true; e.g. Value1 set and Value2
        /// omitted compares Value1 with true.
        /// </summary>
        public override TriggerBase CreateObject(ItemType itemType, string contextPath)
        {
            var trigger = new EqualsTrigger();

            trigger.Value1 = ItemValueProvider.Parse(this.Value1, null, itemType);
            if (String.IsNullOrEmpty(this.Value2))
                trigger.Value2 = new ConstItemValueProvider(true);
            else
                trigger.Value2 = ItemValueProvider.Parse(this.Value2, null, itemType);

            return trigger;
        }
    }
}
