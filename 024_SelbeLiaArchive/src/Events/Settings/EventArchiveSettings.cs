/*
 * Keeps every event provider's settings in one dictionary keyed by provider ID, stored as a
 * binary-serialized object property of the project's system tree root. New reads that property,
 * then Init binds the project and the EventServer. These two fields are [NonSerialized] and must
 * be bound again after every load, before SynchronizeProviders aligns the dictionary with the
 * server's connectors. Lookups fall back to the entry keyed -1. Save writes the whole object back
 * under the same property ID.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using AlvaVio.Library.Persistence;
using SelbeLia.Common;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Events.Settings
{
    /// <summary>
    /// Настройки архива событий
    /// </summary>
    [Serializable]
    [SerializationType(SerializationType.Binary)]
    public class EventArchiveSettings
    {
        [NonSerialized]
        private IProjectHlp _project;

        [NonSerialized]
        private EventServer _server;

        private readonly Dictionary<int, ProviderSettings> _settingsByID = new Dictionary<int, ProviderSettings>();

        public static EventArchiveSettings New(IProjectHlp project)
        {
            var eventArchiveSettings =
                project.SystemTreeRootItem.Properties.GetObjectProperty<EventArchiveSettings>(CatID.EventsObjectType,
                    (int)EventArchivePropId.EventsSettingsId, false, true);
            eventArchiveSettings.Init(project);
            return eventArchiveSettings;
        }

        private void Init(IProjectHlp project)
        {
            _project = project;
            _server = _project.GetService<EventServer>();
            // SynchronizeProviders reads _server.Connectors, so a missing EventServer is reported
            // here before any settings are touched.
            if (_server == null)
                throw new Exception("if (_server == null)");
            SynchronizeProviders();
        }

        /// <summary>
        /// Получить настройки провайдера по ID
        /// </summary>
        /// <param name="providerID">ID провайдера</param>
        public ProviderSettings GetProviderSettingsBy(int providerID)
        {
            ProviderSettings settings;
            // Unknown IDs return the -1 fallback entry; the indexer throws KeyNotFoundException if
            // that entry is absent.
            if (_settingsByID.TryGetValue(providerID, out settings))
                return settings;
            return _settingsByID[-1];
        }

        /// <summary>
        /// Настройки провайдеров
        /// </summary>
        public ProviderSettings[] Providers
        {
            get
            {
                // Copies the values into a new array, so callers cannot add or remove entries
                // through it; the order follows the dictionary's enumeration.
                List<ProviderSettings> list = new List<ProviderSettings>(_settingsByID.Values);

                return list.ToArray();
            }
        }

        /// <summary>
        /// Сохранить настройки
        /// </summary>
        public void Save()
        {
            _project.SystemTreeRootItem.Properties.SetObjectProperty(CatID.EventsObjectType, (int)EventArchivePropId.EventsSettingsId, this);
        }

        /// <summary>
        /// Добавить настройки провайдера
        /// </summary>
        void AddProviderSettings(ProviderSettings settings)
        {
            // The indexer replaces an entry with the same ID instead of throwing, as Add would.
            _settingsByID[settings.ID] = settings;
        }

        /// <summary>
        /// Синхронизация провайдеров. Для объектов, которых нет, создаются объекты настроек, лишние объекты настроек - удаляются
        /// </summary>
        void SynchronizeProviders()
        {
            if (!_settingsByID.ContainsKey(-1))
                AddProviderSettings(FileProviderSettings.New());
            // Connectors and settings are paired by equal ID. Lefts holds connectors without
            // settings, which get default settings from their provider. Rights holds settings
            // without a connector.
            var syncRes = Synchronizer.Synchronize(_server.Connectors, _settingsByID.Values,
                (connector, settings) => connector.ID == settings.ID);

            foreach (var newConnector in syncRes.Lefts)
                AddProviderSettings(_server.GetProvider(newConnector.ID).CreateDefaultSettings());

            foreach (var exist in syncRes.Rights)
            {
                // FileProviderSettings entries are kept even without a matching connector, so the
                // fallback added above is not dropped.
                if (!(exist is FileProviderSettings))
                    _settingsByID.Remove(exist.ID);
            }

            // Runs after the adding and removing, so new entries also get the root item.
            foreach (var settings in _settingsByID.Values)
                settings.ObjectItem = _project.SystemTreeRootItem;
        }
    }
}
