/*
 * Keeps per-item settings for the operational archive in a dictionary keyed by item id, persists
 * them as one XML file in a folder of the host's storage, and lists the items to be archived.
 * Setting an entry, or removing one that exists, stamps the UTC change time and raises
 * ConfigChanged while the lock is held. SaveToStorage writes the whole dictionary as an array,
 * stamps the save time and raises ConfigSaved after leaving the lock. LoadFromStorage reads the
 * file back, keeping only entries whose item is still in the project.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Library;
using SelbeLia.Config;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Data.Persistence
{
    /// <summary>
    /// Nullable fields stand for unset values; for example, Arhiving null counts as archiving on in
    /// NewArchivingItems.
    /// </summary>
    public class RTArchiveItemConfig
    {
        public int ItemID;
        public bool? Arhiving;
        public int? ArchiveTypeId;
        public double? Deadband;
        public DataArchiveWriteMode? WriteMode;
    }

    /// <summary>
    /// Набор конфигурационных данных оперативного архива для конкретного Proccess 
    /// </summary>
    [System.Xml.Serialization.XmlRoot("ArchiveItemsConfig")]
    public class PersistRTArchiveItemsConfig
    {
        /// <summary>
        /// Starts as an empty array, not null, so a freshly built config enumerates without error.
        /// </summary>
        public RTArchiveItemConfig[] ItemsConfig = new RTArchiveItemConfig[0];
        
    }

    public partial class RTArchiveConfig
    {
        private const string DirName = "RTArchive";
        private const string ItemsConfigFileName = "ItemsConfig.xml";
        /// <summary>
        /// Every access except loading happens under the lock on this instance.
        /// </summary>
        private readonly Dictionary<int, RTArchiveItemConfig> _hashItemsConfig;
        /// <summary>
        /// Время последней модификации 
        /// </summary>
        private DateTime _timeConfigChanged;
        private DateTime _lastConfigSaved;
        private readonly FolderStorageItem _storage;
        private readonly ITreeItemHlp _host;
        public event EventHandler ConfigChanged;
        public event EventHandler ConfigSaved;

        public DateTime TimeConfigChanged => _timeConfigChanged;

        public DateTime LastConfigSaved => _lastConfigSaved;

        public RTArchiveConfig(ITreeItemHlp host)
        {
            _hashItemsConfig = new Dictionary<int, RTArchiveItemConfig>();
            _host = host;
            // The folder object is resolved once here; the folder on disk is created on save.
            _storage = _host.Storage.GetFolder(DirName);
        }

        /// <summary>
        ///  Устанавливает конфигурацию для параметра
        /// </summary>
        public bool SetItemConfig(int itemID, RTArchiveItemConfig value)
        {
            lock (this)
            {
                // Assigning through the indexer replaces an existing entry instead of throwing,
                // and a change is reported even when the same object is set again.
                _hashItemsConfig[itemID] = value;
                OnConfigChanged();
                return true;
            }
        }

        /// <summary>
        ///  Возвращает конфигурацию для параметра
        /// </summary>
        public RTArchiveItemConfig GetItemConfig(int itemID)
        {
            lock (this)
            {
                RTArchiveItemConfig result;
                // Unknown ids give null.
                if (!_hashItemsConfig.TryGetValue(itemID, out result)) return null;
                return result;
            }
        }

        /// <summary>
        /// Удаляет конфигурацию для параметра
        /// </summary>
        public void RemoveItemConfig(int itemID)
        {
            lock (this)
            {
                // A change is reported only when an entry was actually removed.
                if (_hashItemsConfig.Remove(itemID))
                    OnConfigChanged();
            }
        }

        public void LoadFromStorage()
        {
            try
            {
                // Reads the ItemsConfig.xml file that SaveToStorage
                // writes.
                if (!_storage.Exists) return;
                // Any exception from reading, casting or filling is swallowed below, leaving the
                // entries added so far.
                PersistRTArchiveItemsConfig config = (PersistRTArchiveItemsConfig)XmlSerializerCache.Load(typeof(PersistRTArchiveItemsConfig), _storage.GetFilePath(ItemsConfigFileName));
                CreateDictionary(config);               
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Операция сброса информации на диск 
        /// </summary>
        public void SaveToStorage()
        {
            lock (this)
            {
                // The folder may not exist yet, for example where loading found none, so it is
                // created before each write.
                _storage.Create();

                XmlSerializerCache.Save(SaveDictionaries(), _storage.GetFilePath(ItemsConfigFileName));
                // The save time is taken after the file is written, in UTC like the change time.
                _lastConfigSaved = DateTime.UtcNow;
            }
            OnConfigSaved();
        }

        /// <summary>
        /// Подготовка информации для сохранения на диск 
        /// </summary>
        private PersistRTArchiveItemsConfig SaveDictionaries()
        {
            PersistRTArchiveItemsConfig c = new PersistRTArchiveItemsConfig();
            // Values go out in dictionary enumeration order, which is not guaranteed to follow
            // ids.
            c.ItemsConfig = new RTArchiveItemConfig[_hashItemsConfig.Count];
            _hashItemsConfig.Values.CopyTo(c.ItemsConfig, 0);
            return c;
        }
        
        private void OnConfigChanged()
        {
            _timeConfigChanged = DateTime.UtcNow;
            ConfigChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnConfigSaved()
        {
            ConfigSaved?.Invoke(this, EventArgs.Empty);
        }

        public void CreateDictionary(PersistRTArchiveItemsConfig config)
        {
            // Entries whose item is not found are dropped. A lookup that throws, or a duplicate id
            // that makes Add throw, skips only that entry, and the existing entry stays.
            foreach (var c in config.ItemsConfig)
                try
                {
                    if (_host.Project.ItemByID(c.ItemID) != null)
                        _hashItemsConfig.Add(c.ItemID, c);
                }
                catch
                {
                    // Item был удален из проекта, игнорируем  
                }
        }

        /// <summary>
        /// Устанавлиями Архивируемости для объектов
        /// </summary>
        public RTArchiveItemConfig[] NewArchivingItems
        {
            get
            {
                List<RTArchiveItemConfig> result = new List<RTArchiveItemConfig>();

                lock (this)
                {
                    foreach (var config in _hashItemsConfig.Values)
                    {
                        // The local function below fills the captured result list.
                        If(config);
                    }
                }

                return result.ToArray();

                // Проверка условий и запоминание 
                void If(RTArchiveItemConfig config)
                {
                    // Only an explicit false excludes an item; null counts as archived.
                    if (config.Arhiving != null && config.Arhiving.Value == false)  // выключенной архивируемости 
                        return;
                    // Items that are not found or are not pins are skipped, and so are pins that
                    // archive themselves.
                    var ci = _host.Project.ItemByID(config.ItemID) as ITreePinHlp;
                    if (ci == null || ci.DoOwnArchiving) // есть собственная архивирумость, широковещательная запись такой (исторической) в оперативный архив 
                        return;

                    result.Add(config);                    
                }
            }
        }
    }
}
