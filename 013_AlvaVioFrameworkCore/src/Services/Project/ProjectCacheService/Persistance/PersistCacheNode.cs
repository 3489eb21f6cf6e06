using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.ProjectCacheService.Persistance
{
    /// <summary>
    /// Класс для персистенции <see cref="CacheNode"/>.
    /// </summary>
    public class PersistCacheNode
    {
        /// <summary>
        /// Ссылка на элемент.
        /// </summary>
        [XmlAttribute]
        public string RefName;

        /// <summary>
        /// Уровень.
        /// </summary>
        [XmlAttribute]
        public int Level;

        /// <summary>
        /// Массив пространств имен.
        /// </summary>
        public Namespace[] Namespaces;

        /// <summary>
        /// Массив пространств имен.
        /// </summary>
        public Namespace[] ExcludedNamespaces;

        /// <summary>
        /// Resolves each namespace name through the global type manager. Namespaces must not be
        /// null here, while ExcludedNamespaces may be absent and then yields an empty array.
        /// </summary>
        internal CacheNode Load()
        {
            var ns = new List<ItemType>();
            foreach (var n in Namespaces)
            {
                // One entry per persisted name, in order, so the resulting array has the same
                // length as Namespaces.
                ns.Add(TypesManager.Instance.GetItemType(n.Name));
            }
            var exNs = new List<ItemType>();
            if (ExcludedNamespaces != null)
            {
                foreach (var exN in ExcludedNamespaces)
                {
                    exNs.Add(TypesManager.Instance.GetItemType(exN.Name));
                }
            }
            // ItemInstance is left unset; only the name reference is restored.
            var node = new CacheNode()
            {
                Level = Level,
                Name = RefName,
                Namespaces = ns.ToArray(),
                ExcludedNamespaces = exNs.ToArray()
            };
            return node;
        }
    }

    /// <summary>
    /// Класс для персистенции списка неймспейсов привязки представлений.
    /// </summary>
    public class Namespace
    {
        /// <summary>
        /// Полное имя заголовка неймспейса с учетом пространства имен.
        /// </summary>
        [XmlAttribute]
        public string Name;
    }
}
