using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.ProjectCacheService.Persistance;
using System.Collections.ObjectModel;

namespace AlvaVio.Framework.Core.Services.Project.ProjectCacheService
{
    /// <summary>
    /// Коллекция объектов <see cref="PaletteCacheItem"/>.
    /// </summary>
    public class PaletteCacheItemCollection : ObservableCollection<PaletteCacheItem>
    {
        /// <summary>
        /// Создает коллекцию <see cref="PaletteCacheItemCollection"/>
        /// </summary>
        public PaletteCacheItemCollection()
            : base()
        {
        }
    }

    /// <summary>
    /// Класс-контейнер для узла кэша.
    /// </summary>
    public class CacheNode
    {
        /// <summary>
        /// Ссылка на элемент.
        /// </summary>
        public string Name;

        /// <summary>
        /// Уровень.
        /// </summary>
        public int Level;

        /// <summary>
        /// Ссылочный элемент.
        /// </summary>
        public ItemInstance ItemInstance;

        /// <summary>
        /// Список неймспейсов.
        /// </summary>
        public ItemType[] Namespaces;

        /// <summary>
        /// Список неймспейсов, доступные на запись, для которых прогрев не требуется.
        /// </summary>
        public ItemType[] ExcludedNamespaces;

        /// <summary>
        /// Возвращает копию объекта
        /// </summary>
        /// <returns>Экземпляр <see cref="CacheNode"/>.</returns>
        public CacheNode Clone()
        {
            // A shallow copy: the item instance and both namespace arrays are shared with the
            // source, so changing an array element shows in both nodes.
            return new CacheNode()
            {
                Name = this.Name,
                Level = this.Level,
                ItemInstance = this.ItemInstance,
                Namespaces = this.Namespaces,
                ExcludedNamespaces = this.ExcludedNamespaces
            };
        }
    }
}
