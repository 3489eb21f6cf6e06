/*
 * Collects system properties for the Props block and writes them with PropertyConfig.WriteBinary,
 * using the configuration's UTF-8 writer helper. AddDefaultProps derives time-format, time-zone
 * and additional-files-hash properties from the configuration. AddProperty appends further
 * entries, and GetProperty reads back the first match. Nothing removes or deduplicates entries, so
 * calling AddDefaultProps twice adds each of its properties twice.
 */
using FB.TreeStruct.Properties.Config;
using AlvaVio.Library;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System;
using Controllers.Configuration.AdditionFiles;
using Controllers.ControllerTypes;

namespace Controllers.Configuration.ExtraBlockConfig
{
    public class ExtraBlockProps : ExtraBlockBase
    {
        //Список дополнительных свойств
        private readonly List<PropertyConfig> _properties = new List<PropertyConfig>();

        /// <summary>
        /// The numeric IDs are part of the written data. A member without an explicit value takes
        /// the previous value plus 1 (ContollerUsedFeatureParams is 12, OPCUAPort 21,
        /// ModbusTCPIdleTimeout 41), so inserting a member in the middle renumbers every member
        /// after it.
        /// </summary>
        public enum PropertyIDs
        {
            ContollerTimeFormat = 1,
            ContollerTimeTimeZone = 2,
            ContollerAdditionalFilesHash = 10,
            ContollerUsedFeatures = 11,
            ContollerUsedFeatureParams,
            AllowOPCUA = 20,
            OPCUAPort,
            ModbusTCPPort,
            ModbusBytesFormat,
            OPCUAUsername,
            OPCUAPassword,
            AllowIEC104,
            IEC104Port,
            IEC104_ASDU,
            IEC104_SendPeriodical,
            ProjectName,
            ProjectId,
            ProjectVersion,
            ProjectChange,
            IDEVersion,
            ControllerName,
            RTCommandLine,
            RestartStorePlace,
            SerialPortNameTemplate,
            WDTTimeout,
            ModbusTCPMaxSessions,
            ModbusTCPIdleTimeout
        }

        public ExtraBlockProps(ControllerConfig config)
            : base(config, ExtraBlockID.Props, 1)
        {
        }

        public void AddDefaultProps()
        {
            // UTC adds nothing. Any other format adds its numeric code, and only LocalComputer and
            // LocalCustom also add a time-zone offset in seconds.
            if (_config.Instance.ContollerTimeFormat != ControllerTimeFormat.UTC)
            {
                Properties.Add(new PropertyConfig(global::FB.TreeStruct.Properties.PropertyCategory.SysProperties,
                (int)PropertyIDs.ContollerTimeFormat,
                (int)_config.Instance.ContollerTimeFormat));
                if (_config.Instance.ContollerTimeFormat == ControllerTimeFormat.LocalComputer)
                {
                    // BaseUtcOffset is the standard offset without daylight saving: a computer at
                    // UTC+3 gives 10800.
                    var utcOffset = (int)TimeZoneInfo.Local.BaseUtcOffset.TotalSeconds;
                    Properties.Add(new PropertyConfig(global::FB.TreeStruct.Properties.PropertyCategory.SysProperties,
                         (int)PropertyIDs.ContollerTimeTimeZone,
                         utcOffset));
                }
                else if (_config.Instance.ContollerTimeFormat == ControllerTimeFormat.LocalCustom)
                {
                    // The configured hours are converted to seconds, so an offset of 3 gives
                    // 10800, the same unit as the LocalComputer case.
                    var customUtcOffset = (int)(_config.Instance.ContollerTimeCustomOffset * 60 * 60);

                        Properties.Add(new PropertyConfig(global::FB.TreeStruct.Properties.PropertyCategory.SysProperties,
      (int)PropertyIDs.ContollerTimeTimeZone,
      customUtcOffset));

                }
            }

            // The hash covers the XML form of the list, which holds each file's name and hash but
            // not its path. It changes when a file is added, removed, renamed or rehashed, and
            // with no files no hash property is added.
            if (_config.AdditionalFilesList.Files.Count > 0)
            {
                var fileStream = XmlSerializerCache.SaveToStream(_config.AdditionalFilesList);
                MD5 md5 = MD5.Create();
                var hash = md5.ComputeHash(fileStream.ToArray());

                Properties.Add(new PropertyConfig(global::FB.TreeStruct.Properties.PropertyCategory.SysProperties,
                    (int)PropertyIDs.ContollerAdditionalFilesHash,
                    hash));
            }
        }

        public List<PropertyConfig> Properties
        {
            get { return _properties; }
        }

        public override void WriteBody(BinaryWriter w)
        {
            PropertyConfig.WriteBinary(_config.BinaryWriterUTF8, w, Properties);
        }

        /// <summary>
        /// Добавляет дополнительное свойство
        /// </summary>
        /// <param name="propertyID"></param>
        /// <param name="value"></param>
        public void AddProperty(PropertyIDs propertyID, object value)
        {
            Properties.Add(new PropertyConfig(global::FB.TreeStruct.Properties.PropertyCategory.SysProperties,
                    (int)propertyID, value));
        }

        /// <summary>
        /// Возвращает значение доп.свойства по его ID
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyID"></param>
        /// <param name="defaultValue">Значение по умолчанию.</param>
        /// <returns></returns>
        public T GetProperty<T>(PropertyIDs propertyID, T defaultValue = default(T))
        {
            // Only SysProperties entries are searched; if an ID was added more than once, the
            // earliest entry wins.
            var prop = Properties.FirstOrDefault(config =>
                config.Category == global::FB.TreeStruct.Properties.PropertyCategory.SysProperties && config.PropID == (int)propertyID);

            if (prop != null)
                return (T) prop.Values[0];

            return defaultValue;
        }
    }
}
