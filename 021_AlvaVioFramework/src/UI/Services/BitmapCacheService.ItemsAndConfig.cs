/*
 * Holds cache entries that pair an image source string with a width and height, plus a collection
 * that looks entries up by their Id. It also declares a configuration type that is persisted as
 * XML and has no members of its own.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project.ProjectCache.Persistance;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library.Persistence;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Graphics = System.Drawing.Graphics;

namespace AlvaVio.Framework.UI.Services
{
    public class CacheItem
    {
        public string Id;
        public string ImageSource;
        public double Width, Height;

        public override string ToString()
        {
            return Id;
        }
    }

    public class CacheCollection : KeyedCollection<string, CacheItem>
    {
        protected override string GetKeyForItem(CacheItem item)
        {
            // A null item gets the empty key. A second null item, or an item whose Id is "", would
            // then clash as a duplicate key.
            return item == null ? "" : item.Id;
        }
    }

    [SerializationType(SerializationType.Xml, typeof(PersistBitmapCacheServiceConfig))]
    public class BitmapCacheServiceConfig : ServiceBaseConfig
    {
    }
}
