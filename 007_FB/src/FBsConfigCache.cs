using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using AlvaVio.Library;
using FB.Persist;
using SelbeLia.Common;

namespace FB
{
    /// <summary>
    /// Кэш конфигураций классов ФБ (карта пинов, карта переменных визуализации, события, права).
    /// Конфигурации читаются один раз из XML-файлов папки Config\DynamicFBConfig программы
    /// (<see cref="Locations.ProgrammConfigDynamicFBPath"/>); класс ФБ находится по своему CLSID.
    /// </summary>
    public class FBsConfigCache
    {
        /// <summary>
        /// Файл конфигураций: элементы FB с атрибутом FBID.
        /// </summary>
        [XmlRoot("FBsConfig")]
        public class FBsConfigFile
        {
            [XmlElement("FB")]
            public StaticFBConfigurator[] FBs;
        }

        private static readonly object _sync = new object();
        private static FBsConfigCache _instance;

        private readonly Dictionary<Guid, StaticFBConfigurator> _configs = new Dictionary<Guid, StaticFBConfigurator>();

        public static FBsConfigCache Instance
        {
            get
            {
                lock (_sync)
                {
                    if (_instance == null)
                        _instance = new FBsConfigCache(Locations.ProgrammConfigDynamicFBPath);
                    return _instance;
                }
            }
        }

        private FBsConfigCache(string folder)
        {
            if (!Directory.Exists(folder))
                return;
            foreach (string fileName in Directory.GetFiles(folder, "*.xml", SearchOption.AllDirectories))
            {
                try
                {
                    var file = XmlSerializerCache.Load<FBsConfigFile>(fileName);
                    foreach (StaticFBConfigurator config in CollectionUtils.GetNonNull(file.FBs))
                    {
                        if (_configs.ContainsKey(config.FBID))
                            TimedTrace.WriteTimed("Дублируется конфигурация ФБ " + config.FBID + " в " + fileName);
                        _configs[config.FBID] = config;
                    }
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex, "Ошибка при загрузке файла " + fileName);
                }
            }
        }

        /// <summary>
        /// Конфигурация класса ФБ по его CLSID; исключение, если ее нет.
        /// </summary>
        public StaticFBConfigurator GetFBConfig(Guid fbID)
        {
            StaticFBConfigurator config;
            if (!_configs.TryGetValue(fbID, out config))
                throw new ArgumentException("Не найдена конфигурация ФБ " + fbID.ToString("B"));
            return config;
        }

        public StaticFBConfigurator GetFBConfig(Type fbType)
        {
            return GetFBConfig(fbType.GUID);
        }

        /// <summary>
        /// Карта пинов класса ФБ; null, если конфигурации нет.
        /// </summary>
        public PersistGroup GetFBMapByFBID(Type fbType)
        {
            StaticFBConfigurator config;
            return _configs.TryGetValue(fbType.GUID, out config) ? config.Map : null;
        }

        /// <summary>
        /// Карта переменных визуализации класса ФБ; null, если ее нет.
        /// </summary>
        public PersistGroup GetVisualFBMapByFBID(Type fbType)
        {
            StaticFBConfigurator config;
            return _configs.TryGetValue(fbType.GUID, out config) ? config.VisualMap : null;
        }
    }
}
