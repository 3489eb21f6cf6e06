using System.Collections.Generic;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Common;
using AlvaVio.Library.Types;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;

namespace SelbeLia.Archive.Data.Cache
{
    /// <summary>
    /// Per-parameter caches keyed by the item's UniqueID; every access to the dictionary and to the
    /// cached array goes under a lock on _pinsCache.
    /// </summary>
    public class MemoryCache
    {
        private readonly Dictionary<string, PinCache> _pinsCache;
        private readonly DataServer _server;

        /// <summary>
        /// Layer indices start at -1, so arrays of layers are indexed by layer minus FirstLayer.
        /// </summary>
        public const int FirstLayer = LayerTempData;

        /// <summary>
        /// Слой для темповых данных, прнимаемых по событию
        /// </summary>
        public const int LayerTempData = -1;

        /// <summary>
        /// Слой для данных реального времени
        /// </summary> 
        public const int LayerRTData = 0;

        /// <summary>
        /// Слой исходных данных
        /// </summary>
        public const int LayerRawData = 1;

        
        /// <summary>
        /// Snapshot array for Items; rebuilt when null or when its length no longer matches the
        /// dictionary.
        /// </summary>
        private PinCache[] _items;

        /// <summary>
        /// Конструктор
        /// </summary>
        public MemoryCache(DataServer server)
        {
            _server = server;
            _pinsCache = new Dictionary<string,PinCache>();
             
        }

        /// <summary>
        /// Количество слоев
        /// </summary>
        public int CountAnalogLayers
        {
            get
            {
                // Temp and RT layers are not counted here: the two base layers are RT and raw, and
                // the configured layers follow from index 2.
                return CountBaseLayers + _server.SystemSettings.DataLayersSettings.LayerCount;
            }
        }

        /// <summary>
        /// Количество базовых слоев
        /// </summary>
        public int CountBaseLayers
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Вернуть кэш канала по ее ID
        /// </summary>
        /// <param name="archiveItem">ID канала в дереве объектов</param>
        /// <returns></returns>
        public PinCache this[IArchiveItemHandle archiveItem]
        {
            get
            {
                PinCache pinCache = null;

                bool isNewPinCache = false;
                // Outside RT mode an unknown item triggers UpdateProviders before the cache is
                // created, so the new PinCache can pick up its provider; the call is made outside
                // the lock.
                if (!_server.RTMode)
                {
                    bool needUpdateProviders = false;
                    lock (_pinsCache)
                    {
                        if (!_pinsCache.ContainsKey(archiveItem.UniqueID))
                            needUpdateProviders = true;
                    }
                    if (needUpdateProviders)
                        _server.UpdateProviders();
                }

                lock (_pinsCache)
                {
                    if (!_pinsCache.TryGetValue(archiveItem.UniqueID, out pinCache))
                    {
                        pinCache = new PinCache(this, archiveItem);
                        _pinsCache.Add(archiveItem.UniqueID, pinCache);
                        isNewPinCache = true;

                        // Обязательно обнулить, тк массив может быть короче списка
                        _items = null;
                    }
                    else
                    {
                        // An existing cache whose initialisation failed is re-registered with its
                        // provider on every lookup.
                        if (pinCache.InitError && pinCache.Provider != null)
                            pinCache.Provider.AddParameter(pinCache, true);//повторная проверка на ошибки
                    }
                }

                // Чтобы не занимать долго доступ к списку, добавляем вне блокировки
                if (isNewPinCache && pinCache != null && pinCache.Provider != null)
                    pinCache.Provider.AddParameter(pinCache, false);
                return pinCache;
            }
        }

        /// <summary>
        /// Вернуть строку кэширования по индексу
        /// </summary>
        /// <param name="layer">Индекс строки кэширования</param>
        /// <returns></returns>
        public DataLayerSettings GetLayerSettings(int layer) 
        {
            return _server.GetLayerSettings(layer);
        }
        
        /// <summary>
        /// Остановить все коллекторы (в режиме рантайма перезапуск)
        /// </summary>
        public void StopRuntime() 
        {
            lock (_pinsCache)
            {
                foreach (PinCache c in _pinsCache.Values)
                    c.StopRuntime();
            }
        }

        /// <summary>
        /// Массив кэшей
        /// </summary>
        public PinCache[] Items
        {
            get
            {
                lock (_pinsCache)
                {
                    // Checking only the length assumes the dictionary only grows; adding a cache
                    // also clears _items so a same-length stale array is never returned.
                    if (_items == null || _items.Length != _pinsCache.Count)
                    {
                        _items = new PinCache[_pinsCache.Count];
                        _pinsCache.Values.CopyTo(_items, 0);
                    }
                    return _items;
                }
            }
        }

        /// <summary>
        /// Ссылка на сервер
        /// </summary>
        public DataServer Server
        {
            get
            {
                return _server;
            }
        }

        /// <summary>
        /// Если не создан, вернуть null
        /// </summary>
        /// <param name="archiveItem"></param>
        public PinCache TryGetValue(IArchiveItemHandle archiveItem)
        {
            // Unlike the indexer, this never creates a cache or touches providers.
            lock (_pinsCache)
            {
                PinCache pinCache;
                if (!_pinsCache.TryGetValue(archiveItem.UniqueID, out pinCache))
                    return null;
                else
                    return pinCache;
            }
        }
    }
}
