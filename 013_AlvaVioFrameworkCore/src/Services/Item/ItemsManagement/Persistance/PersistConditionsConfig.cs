/*
 * Restores a conditions configuration from XML. The base class restores the shared visual settings
 * first; then every persisted filter becomes a runtime Filter, and that set replaces the target's
 * filters.
 */
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using AlvaVio.Library;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
    /// <summary>
    /// Сохраняемая конфигурация условий представлений
    /// </summary>
    public class PersistConditionsConfig : PersistVisualServiceConfig
    {
        /// <summary>
        /// Фильтры
        /// </summary>
        [XmlArray]
        [XmlArrayItem("Filter")]
        [CollectionProperty(true)]
        [DisplayName("Фильтры")]
        public PersistFilter[] Filters { get; set; }

        [XmlAttribute]
        [DisplayName("Показывать дочерние элементы")]
        public bool ShowFilteredChilds { get; set; }

        /// <summary>
        /// obj must be a ConditionsConfig; otherwise the cast throws InvalidCastException after the
        /// base restore has already run.
        /// </summary>
        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            var config = (ConditionsConfig)obj;

            // A new collection is always assigned, so a configuration without Filters ends up with
            // an empty set rather than keeping earlier filters.
            var filterList = new FilterCollection();
            if (Filters != null)
            {
                foreach (var filter in this.Filters)
                {
                    // The cast holds because PersistFilter.CreateObject always returns a Filter;
                    // XML order is kept.
                    filterList.Add((Filter)filter.CreateObject());
                }
            }

            config.Filters = filterList;            
            config.ShowFilteredChilds = this.ShowFilteredChilds;
        }
    }    
}
