/*
 * Restores a ProjectCacheServiceConfig from its XML form. After the base restore, the target's
 * Nodes list is replaced by a new one built by calling Load on each persisted Node element, which
 * resolves namespace names to item types.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.ProjectCacheService;
using AlvaVio.Framework.Core.Services.Project.ProjectCacheService.Persistance;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.ProjectCache.Persistance
{
    /// <summary>
    /// Класс для персистенции конфигурации <see cref="ProjectCacheServiceConfig"/>.
    /// </summary>
    [XmlRoot("ProjectCacheService")]
    public class PersistProjectCacheServiceConfig : Base.Persistance.PersistServiceBaseConfig
    {
        /// <summary>
        /// Список узлов кэширования элементов.
        /// </summary>
        [XmlElement("Node")]
        public PersistCacheNode[] Nodes;

        /// <inheritdoc />
        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);

            // The cast throws InvalidCastException if obj is not a ProjectCacheServiceConfig.
            var c = (ProjectCacheServiceConfig)obj;

            c.Nodes = new List<CacheNode>();

            // В xml-элемента может не быть вообще.
            if (Nodes != null)
            {
                c.Nodes.AddRange(Nodes.Select(item => item.Load()));
            }
        }
    }
}
