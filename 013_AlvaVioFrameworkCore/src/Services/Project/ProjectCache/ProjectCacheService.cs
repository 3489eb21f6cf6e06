using System;
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project.ProjectCache.Persistance;
using AlvaVio.Framework.Core.Services.Project.ProjectCacheService;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Project.ProjectCache
{
    /// <summary>
    /// Конфигурация кэша проекта: узлы палитры
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistProjectCacheServiceConfig))]
    public class ProjectCacheServiceConfig : ServiceBaseConfig
    {
        public List<CacheNode> Nodes = new List<CacheNode>();
    }

    /// <summary>
    /// Кэш проекта: значения свойств элементов, вычисленные по помеченным (tag) источникам,
    /// сбрасываются при изменении источника
    /// </summary>
    [ServiceDefinition(typeof(ProjectCacheServiceConfig))]
    public partial class ProjectCacheService : ProjectService
    {
        private readonly Dictionary<object, HashSet<Tuple<ItemInstance, PropertyType>>> _taggedProps = new Dictionary<object, HashSet<Tuple<ItemInstance, PropertyType>>>();

        /// <summary>
        /// Результаты фильтров по элементам: Id элемента - (имя фильтра - результат)
        /// </summary>
        public readonly Dictionary<long, Dictionary<string, bool?>> CachedResults = new Dictionary<long, Dictionary<string, bool?>>();

        public ProjectCacheServiceConfig Config
        {
            get { return (ProjectCacheServiceConfig)ServiceConfig; }
        }

        /// <summary>
        /// Значение свойства элемента вычислено по источнику tag
        /// </summary>
        public void AddTaggedPropEntry(object tag, ItemInstance item, PropertyType propertyType)
        {
            lock (_taggedProps)
            {
                HashSet<Tuple<ItemInstance, PropertyType>> entries;
                if (!_taggedProps.TryGetValue(tag, out entries))
                    _taggedProps.Add(tag, entries = new HashSet<Tuple<ItemInstance, PropertyType>>());
                entries.Add(Tuple.Create(item, propertyType));
            }
        }

        /// <summary>
        /// Источник tag изменился: вычисленные по нему значения сбрасываются
        /// </summary>
        public void NotifyTaggedPropsChanged(object tag, NotifyItemPropertyChangedEventEventArgs e)
        {
            HashSet<Tuple<ItemInstance, PropertyType>> entries;
            lock (_taggedProps)
            {
                if (!_taggedProps.TryGetValue(tag, out entries))
                    return;
                _taggedProps.Remove(tag);
            }
            foreach (var entry in entries)
                if (!entry.Item1.Disposed)
                    entry.Item1.ResetCache(entry.Item2, null);
        }

        /// <summary>
        /// Сброс всех вычисленных значений проекта
        /// </summary>
        public void RefreshCache()
        {
            lock (_taggedProps)
                _taggedProps.Clear();
            CachedResults.Clear();
            foreach (var item in ProjectInstance.GetAllItems())
                item.ClearCache();
        }
    }
}
