/*
 * Keeps per-item hot-restart settings: initial pin values keyed by PinIDInItem and function-block
 * configurations keyed by item id, each in a dictionary guarded by a lock on the instance. Setters
 * and removers raise ConfigChanged with the kind of change and its key, and in runtime they also
 * stamp TimeConfigChanged. SaveToStorage flattens both dictionaries into PersistValuesConfig and
 * writes it as ConfigValues.xml in a HotRestart folder under the host's storage. LoadFromStorage
 * reads that file back, and CreateDictionary keeps only entries whose item still resolves in the
 * project. Static helpers choose which ValuesConfig an item or pin should read from.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

using SelbeLia.Hlp;
using AlvaVio.Library;
using Newtonsoft.Json.Linq;

namespace SelbeLia.Config.Project
{
    /// <summary>
    /// Saved form of ValuesConfig; both arrays start empty, so a new instance never holds null
    /// arrays.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("ValuesConfig")]
    public class PersistValuesConfig
    {
        public PersistInitialValue[] InitialValues = new PersistInitialValue[0];
        public FBConfig[] FBConfigs = new FBConfig[0];
    }

    public class ValuesConfig
    {
        #region Events
        public enum ConfigChangedType
        {
            ChangePinValue,
            ChangeFBConfig,
            DeletePinValue,
            DeleteFBConfig
        }

        public delegate void ConfigChangedEventHandler(object sender, ConfigChangedType type, object item);
        public event ConfigChangedEventHandler ConfigChanged;
        public event EventHandler ConfigSaved;
        #endregion

        /// <summary>
        /// Called from inside the locked setters and removers, so handlers run while this
        /// instance's lock is held; the change time is recorded only when the project is in
        /// runtime.
        /// </summary>
        private void OnConfigChanged(ConfigChangedType type, object item)
        {
            if (_project.InRuntime)
                _timeConfigChanged = DateTime.UtcNow;
                       
            if (ConfigChanged != null)
                ConfigChanged(this, type, item);
        }

        private void OnConfigSaved()
        {
            if (ConfigSaved != null)
                ConfigSaved(this, EventArgs.Empty);
        }

        #region Properties
		private DateTime _timeConfigChanged;
		public DateTime TimeConfigChanged
		{
			get
			{
				return _timeConfigChanged;
			}
		}


        private SelbeLia.Hlp.IProjectHlp _project;

        private DateTime _lastConfigSaved;
        public DateTime LastConfigSaved
        {
            get
            {
                return _lastConfigSaved;
            }
        }

        private readonly FolderStorageItem _storage;

        private readonly SelbeLia.Hlp.ITreeItemHlp _host;
        public SelbeLia.Hlp.ITreeItemHlp Host
        {
            get
            {
                return _host;
            }
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Binds storage to the HotRestart subfolder of the host's storage; SaveToStorage calls
        /// Create on it before each write.
        /// </summary>
        public ValuesConfig(SelbeLia.Hlp.ITreeItemHlp host)
        {
            _project = host.Project;
            _host = host;
            _storage = Host.Storage.GetFolder(DirName);
        }

        #endregion

        #region InitialValues

        /// <summary>
        /// One InitialValue per pin; SetInitialValue changes the stored object in place, so a
        /// result taken from GetInitialValue sees later changes.
        /// </summary>
        private readonly Dictionary<PinIDInItem,InitialValue> _hashInitialValues = new Dictionary<PinIDInItem, InitialValue>();

        /// <summary>
        /// Returns whether anything changed, using Object.Equals, so two nulls count as equal. With
        /// 5 stored, setting 5 returns false and raises nothing, while setting 6 updates the value,
        /// raises ChangePinValue and returns true. A new pin adds an entry and raises the event.
        /// </summary>
        public bool SetInitialValue(PinIDInItem item, object value)
        {
            lock (this)
            {
                InitialValue initialValue;
                if (_hashInitialValues.TryGetValue(item, out initialValue))
                {
                    if (Object.Equals(initialValue.Value, value))
                    {
                        return false;
                    }
                    else
                    {
                        initialValue.Value = value;
                        OnConfigChanged(ConfigChangedType.ChangePinValue, item);
                        return true;
                    }
                }
                else
                {
                    _hashInitialValues[item] = new InitialValue(item, value);
                    OnConfigChanged(ConfigChangedType.ChangePinValue, item);
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns null when the pin has no entry; GetCurrentValuesConfigForPin uses that to fall
        /// back to the root config.
        /// </summary>
        public InitialValue GetInitialValue(PinIDInItem item)
        {
            lock (this)
            {
                InitialValue value;
                if (_hashInitialValues.TryGetValue(item, out value))
                {
                    return value;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Raises DeletePinValue only when an entry was actually removed.
        /// </summary>
        public bool RemoveInitialValue(PinIDInItem item)
        {
            lock (this)
            {
                if (_hashInitialValues.Remove(item))
                {
                    OnConfigChanged(ConfigChangedType.DeletePinValue, item);
                    return true;
                }
                else
                    return false;
            }
        }

        #endregion

        #region FBConfigs

        private readonly Dictionary<int,FBConfig> _hashFBConfigs = new Dictionary<int, FBConfig>();

        /// <summary>
        /// Replaces any config for the id and raises ChangeFBConfig on every call, even when the
        /// same object is set again.
        /// </summary>
        public void SetFBConfigs(int id, FBConfig config)
        {
			lock (this)
			{
				_hashFBConfigs[id] = config;
				OnConfigChanged(ConfigChangedType.ChangeFBConfig, id);
			}

        }

        public bool RemoveFBConfig(int id)
        {
            lock (this)
            {
                if (_hashFBConfigs.Remove(id))
                {
                    OnConfigChanged(ConfigChangedType.DeleteFBConfig, id);
                    return true;
                }
                else
                    return false;
            }
        }

		/// <summary>
		/// Returns null when absent; GetCurrentValuesConfigForFB uses that to choose the root
		/// config.
		/// </summary>
		public FBConfig GetFBConfig(int id)
		{
			lock (this)
			{

				FBConfig value;
				if (_hashFBConfigs.TryGetValue(id, out value))
				{
					return value;
				}
				else
					return null;
			}
		}

        #endregion

        #region Storage
        const string DirName = "HotRestart";
		public const string ConfigValuesFileName = "ConfigValues.xml";
		public const string SessionStateFileName = "SessionState.xml";
        /// <summary>
        /// Does nothing when the folder does not exist; any exception from reading is swallowed,
        /// leaving the dictionaries as they were.
        /// </summary>
        public void LoadFromStorage()
        {
            try
            {
				if (!_storage.Exists)
					return;

                PersistValuesConfig c = XmlSerializerCache.Load(typeof(PersistValuesConfig), _storage.GetFilePath(ConfigValuesFileName)) as PersistValuesConfig;

                CreateDictionary(c);
            }
            catch (Exception)  { }
        }
        
       
		public static void ConvertToNewStorage(SelbeLia.Hlp.IProjectHlp project)
		{
			string from = System.IO.Path.Combine(project.Path, SessionStateFileName);

			if (File.Exists(from))
			{
			}
		}

		/// <summary>
		/// The folder is created, the snapshot taken and the timestamp set under the lock, while
		/// ConfigSaved is raised only after the lock is released.
		/// </summary>
		public void SaveToStorage()
        {
            lock(this)
            {
                _storage.Create();
                var saveData = SaveDictionaries();
                XmlSerializerCache.Save(saveData, _storage.GetFilePath(ConfigValuesFileName));
                _lastConfigSaved = DateTime.UtcNow;
            }
            OnConfigSaved();
        }

        /// <summary>
        /// Runs under the caller's lock. Initial values are written as ToString text, and the FB
        /// configs are the same objects that already hold serialized data.
        /// </summary>
        private PersistValuesConfig SaveDictionaries()
        {
            PersistValuesConfig config = new PersistValuesConfig();

            config.InitialValues = new PersistInitialValue[_hashInitialValues.Count];
            int i = 0;
            foreach (var kvp in _hashInitialValues)
            {
                config.InitialValues[i++]=new PersistInitialValue(kvp.Key,kvp.Value.Value.ToString());
            }

            config.FBConfigs= new FBConfig[_hashFBConfigs.Count];
            _hashFBConfigs.Values.CopyTo(config.FBConfigs, 0);

            return config;
        }
        #endregion


        /// <summary>
        /// Adds entries without clearing or locking. An initial value is kept only if its id
        /// resolves to a pin and its text converts to the pin's DesignType; the converted value
        /// serves only as that check, and the stored Value stays the text. Add throws on a key
        /// already present, and the per-entry catch then skips that entry, so earlier entries win.
        /// </summary>
        public void CreateDictionary(PersistValuesConfig config)
        {
            foreach (PersistInitialValue initialValue in config.InitialValues)
            {
                try
                {
                    ITreeObjectHlp item = _project.ItemByID(initialValue.Item.ItemID);

                    if (item != null && item is ITreePinHlp)
                    {
                        ITreePinHlp pin = item as ITreePinHlp;

                        //преобразовывается в тип пина
                        object value = ConversionUtils.Convert(initialValue.Value, pin.DesignType);
                        if (value != null)
                        {
                            _hashInitialValues.Add(initialValue.Item, new InitialValue(initialValue.Item,initialValue.Value));
                        }

                    }
                }
                catch
                {
                }
            }
            foreach (FBConfig config2 in config.FBConfigs)
            {
                try
                {
                    ITreeObjectHlp item = _project.ItemByID(config2.ItemID);

                    if (item != null && item is ITreeItemHlp)
                    {
                        _hashFBConfigs.Add(config2.ItemID, config2);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// In runtime the item's DefaultValuesConfig is used. At design time the item's own config
        /// is used if it holds an FBConfig for the item's ID, and the system tree root's config
        /// otherwise.
        /// </summary>
        public static ValuesConfig GetCurrentValuesConfigForFB(ITreeItemHlp item)
        {
            if (item.Project.InRuntime)
                return item.DefaultValuesConfig;
            else
            {
                var c = item.ValuesConfig.GetFBConfig(item.ID);

                if (c != null)
                    return item.ValuesConfig;
                else
                    return item.Project.SystemTreeRootItem.ValuesConfig;
            }
        }

        /// <summary>
        /// Same choice as for function blocks, but keyed on the pin's PinIDInItem in the parent
        /// item's config.
        /// </summary>
        public static ValuesConfig GetCurrentValuesConfigForPin(ITreePinHlp item)
        {
            if (item.Project.InRuntime)
                return item.Parent.DefaultValuesConfig;
            else
            {
                var c = item.Parent.ValuesConfig.GetInitialValue(item.GetPinIDInItem());

                if (c != null)
                    return item.Parent.ValuesConfig;
                else
                    return item.Project.SystemTreeRootItem.ValuesConfig;
            }
        }

        /// <summary>
        /// Loads each stored config back into its live FB object under the lock. Ids that no longer
        /// resolve are skipped, and a failed load is traced with the item's display name without
        /// stopping the loop.
        /// </summary>
        public void ReloadFBConfigs()
        {
            lock (this)
            {
                foreach (var conf in _hashFBConfigs.Values)
                {
                    var v = _project.SafeItemByID(conf.ItemID);
                    if (v != null)
                    {
                        try
                        {
                            conf.LoadConfig(v.FBObject);
                        }
                        catch (Exception ex)
                        {
                            TimedTrace.WriteException(false, ex, v.DisplayName);
                        }
                    }
                }
            }
        }
    }
}
