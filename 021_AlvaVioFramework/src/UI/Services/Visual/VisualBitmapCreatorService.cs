using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Designer.UI.Services;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Сервис кэшированного представления: снимок (bitmap) визуального элемента экземпляра, который
    /// показывают элементы BitmapElement вместо самого элемента
    /// </summary>
    [DisplayName("Сервис кэшированного представления")]
    [ServiceDefinition(typeof(VisualBitmapCreatorServiceConfig))]
    public class VisualBitmapCreatorService : VisualService, IDisposable
    {
        /// <summary>
        /// Снимки всех экземпляров
        /// </summary>
        public static readonly List<CacheStruct> Bitmaps = new List<CacheStruct>();

        private CacheStruct _cache;

        private readonly ContentControl _bitmap = new ContentControl();

        /// <summary>
        /// Исходный визуальный элемент экземпляра
        /// </summary>
        public FrameworkElement original
        {
            get { return VisualInstance.VisualCreator.VisualElement as FrameworkElement; }
        }

        /// <summary>
        /// Элемент, в котором исходный элемент размещается для разметки перед снимком
        /// </summary>
        public ContentControl Bitmap
        {
            get { return _bitmap; }
        }

        /// <summary>
        /// Снимок экземпляра (создаётся при первом обращении)
        /// </summary>
        public CacheStruct GetCache()
        {
            if (_cache == null)
            {
                _cache = new CacheStruct(VisualInstance.ItemInstance, this);
                Bitmaps.Add(_cache);
            }
            return _cache;
        }

        /// <summary>
        /// Снимает элемент заново
        /// </summary>
        public void UpdateCache()
        {
            if (original == null) return;
            GetCache().UpdateCache();
        }

        /// <summary>
        /// Указатель над снимком: снимок, которого ещё нет, делается
        /// </summary>
        public void Enter()
        {
            if (_cache == null || _cache.ImageSource == null)
                UpdateCache();
        }

        public virtual void Dispose()
        {
            if (_cache != null)
                Bitmaps.Remove(_cache);
            _cache = null;
            _bitmap.Content = null;
        }
    }
}
