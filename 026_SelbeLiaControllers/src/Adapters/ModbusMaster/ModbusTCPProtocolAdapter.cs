/*
 * Exports the channels under a Modbus TCP protocol item to a semicolon-separated CSV file. The
 * layout is the RTU one plus IP address and TCP port columns. The export custom action runs
 * DoExport, which gets a path from a save dialog, writes the header and starts ExportToCSVFile at
 * HostItem. Each recursive call reads the protocol's own IP address and port from HostItem. An IO
 * module uses them as defaults when it has no settings of its own. The module's values, stored in
 * a shared ModuleColums, are then repeated on every channel row that follows. HostItem must be set
 * before exporting.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using Controllers.Ports;
using Controllers.Protocols.ModbusMaster;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Json;
using AlvaVio.Framework.Library;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.SelbeLia.Helpers.Adapters;
using AlvaVio.Library;
using Microsoft.Win32;
using SelbeLia.Common.Helpers;
using SelbeLia.Controllers.Common;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Controllers.Services.IOService;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.PropertiesValidator;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Scheme.Validation;
using SelbeLia.Types;

namespace SelbeLia.Controllers.Adapters.ModbusMaster
{
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ModbusTCPProtocolAdapter : ProtocolInstance, IInstanceAdapter
    {
        public const int PropertyTimeout = 1;
        public const int PropertyRepeatCount = 6;
        protected ItemInstance _hostItem;

        public ModbusTCPProtocolAdapter() : base(null)
        { }

        public ModbusTCPProtocolAdapter(Protocol protocol) : base(protocol)
        { }

        /// <summary>
        /// Twelve columns, matching the twelve placeholders of the channel row format.
        /// </summary>
        protected string Header { get; } = "Группа;Устройство;Адрес устройства;IP адрес;TCP порт;Параметр;Адрес;Адрес(hex);Направление;Тип;Тип значения;Комментарий";

        /// <summary>
        /// Export root and source of the suggested file name.
        /// </summary>
        public ItemInstance HostItem
        {
            get { return _hostItem; }

            set { _hostItem = value; }
        }

        #region IO methods

        private void DoImport()
        {
        }

        public void DoExport()
        {
            SaveFileDialog save = new SaveFileDialog();

            // A null HostItem makes this line throw, since its full name forms the suggested file
            // name.
            save.FileName = _hostItem.FullName + ".csv";
            save.DefaultExt = ".csv";
            save.Filter = "Список параметров CSV (.csv)|*.csv";

            bool? result = save.ShowDialog();

            // Continues only when the dialog returns true; cancelling leaves any existing file
            // untouched.
            if (result != true)
            {
                return;
            }

            // Overwrites rather than appends, in the Windows-1251 code page so the Cyrillic text
            // is kept; the using block closes the file even on an exception.
            using (StreamWriter sw = new StreamWriter(save.FileName, false, Encoding.GetEncoding("windows-1251")))
            {
                sw.WriteLine(Header);
                ExportToCSVFile(sw, HostItem);
            }
        }

        /// <summary>
        /// Gives Russian direction text for Input, Write and ReadWrite; any other access type is
        /// written by its enum name.
        /// </summary>
        protected static string GetDirectionName(AccessTypes accessType)
        {
            switch (accessType)
            {
                case AccessTypes.Input:
                    return "Чтение";
                case AccessTypes.Write:
                    return "Запись";
                case AccessTypes.ReadWrite:
                    return "Чтение/Запись";
                default:
                    return accessType.ToString();
            }
        }

        public void CreateConfig(ControllerConfiguration config)
        {
        }

        public void UpdateItemInProject()
        {
        }

        protected const string ActionImport = "Импортировать...";
        protected const string ActionExport = "Экспортировать...";

        /// <summary>
        /// Only export is listed, so the empty import branch below is reached only when a caller
        /// passes that text itself.
        /// </summary>
        public override string[] GetCustomActionsList()
        {
            return new[] { ActionExport }; // Временно отключаем импорт
        }

        /// <summary>
        /// Always returns null; names other than the two actions are ignored.
        /// </summary>
        public override object DoCustomAction(string action)
        {
            if (action == ActionImport)
            {
            }
            else if (action == ActionExport)
            {
                DoExport();
            }

            return null;
        }

        #endregion

        /// <summary>
        /// One shared instance is overwritten by each IO module met during the walk, so a channel
        /// row shows the last module visited. Fields not yet set are null and become empty CSV
        /// fields.
        /// </summary>
        public class ModuleColums
        {
            public string ioModuleName;
            public string ipAddress;
            public int? tcpPort;
            public int? address;
        }

        /// <summary>
        /// Ranks 0 for groups, modules and other items, 1 for channels and 2 for the item named
        /// Settings, so nested containers are exported before this level's channels.
        /// </summary>
        private static int GetSortRank(ItemInstance item)
        {
            return item.RefName == "Settings" ? 2 : item.ItemType.Is(SelbeLiaTypes.Channel) ? 1 : 0;
        }

        /// <summary>
        /// Writes a row for each channel under parent and recurses into groups and IO modules. The
        /// group path starts empty and gains "." plus each group's display name, so A inside the
        /// root gives ".A". needsWriteLine travels by value and only decides whether this call
        /// opens with a blank line.
        /// </summary>
        private void ExportToCSVFile(StreamWriter sw, ItemInstance parent, ModuleColums cols = null, string groupName = "", bool needsWriteLine = true)
        {
            var childs = parent.Childs;
            // Sorts the children by GetSortRank before iterating.
            childs.Sort(delegate (ItemInstance a, ItemInstance b)
            {
                return GetSortRank(a).CompareTo(GetSortRank(b));
            });

            // The protocol-level IP address and port are the fallbacks for modules without their
            // own. For example, if the protocol's port is 502 and a module has no TCPPort setting,
            // 502 appears in that module's rows.
            string moduleIpAddress = AdapterUtils.GetSettingValue(HostItem,
                (int) (ModbusTCPProtocolSetting.IPAddress), "");
            int modulePort = AdapterUtils.GetSettingValue(HostItem,
                (int) (ModbusTCPProtocolSetting.TCPPort), 0);

            // Only the root call creates the holder; recursion hands the same object down.
            cols = cols ?? new ModuleColums();

            // Обязательно переводим каретку на новую строку!
            if (needsWriteLine)
            {
                sw.WriteLine();
                // Reset so an empty group does not hand a blank line to its first subgroup.
                needsWriteLine = false;
            }

            foreach (ItemInstance p in childs)
            {
                // After recording its values, an IO module also matches the final branch below and
                // is recursed into.
                if (p.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.System.IOModule")))
                {
                    cols.ioModuleName = p.DisplayName;
                    cols.ipAddress = AdapterUtils.GetSettingValue(p,
                        (int)(ModbusIOModuleSetting.IPAddress), moduleIpAddress);
                    cols.tcpPort = AdapterUtils.GetSettingValue(p,
                        (int)(ModbusIOModuleSetting.TCPPort), modulePort);
                    cols.address = AdapterUtils.GetSettingValue(p,
                        (int)(ModbusIOModuleSetting.Address), 0);
                }

                if (p.ItemType.Is(SelbeLiaTypes.Channel))
                {
                    // Вытаскиваем информацию о переменной

                    AccessTypes AccessTypeThis = p.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
                    // Missing settings fall back to ModbusParamType.РегистрХранения, address 0 and
                    // the value type enum's zero value.
                    ModbusParamType ParamType = AdapterUtils.GetSettingValue(p,
                        (int)(ModbusChannelSettings.ParamType), ModbusParamType.РегистрХранения);

                    int Adress = AdapterUtils.GetSettingValue(p,
                            (int)(ModbusChannelSettings.Address), 0);

                    ModbusValueType valType = AdapterUtils.GetSettingValue(p,
                        (int)(ModbusChannelSettings.ValueType), default(ModbusValueType));
                    string comment = (p.GetPropertyValue<string>(CommonProperties.Comment)) ?? "";
                    // Line breaks would split the CSV row, so they become spaces.
                    comment = comment.Replace('\n', ' ').Replace('\r', ' ');

                    // The address appears in decimal and in at least four uppercase hex digits, so
                    // 10 is written as 10;0x000A.
                    sw.WriteLine("{0};{1};{2};{3};{4};{5};{6};0x{7};{8};{9};{10};{11}", groupName, cols.ioModuleName,
                        cols.address, cols.ipAddress, cols.tcpPort, p.DisplayName, Adress, Adress.ToString("X4"), GetDirectionName(AccessTypeThis),
                        ParamType, ModbusValueTypeConvertor.ToType(valType), comment);
                    // Makes the next subgroup start with a blank line after these channel rows.
                    needsWriteLine = true;
                }

                else if (p.ItemType.Is(CommonItems.GroupItem) || p.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.System.ChannelGroup")))
                {
                    // Groups and channel groups extend the dotted path with their display name.
                    ExportToCSVFile(sw, p, cols, groupName + "." + p.DisplayName, needsWriteLine);
                }
                else if (p.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.System.IOModule")))
                {
                    // IO modules do not change the path; their channels stay under the enclosing
                    // group.
                    ExportToCSVFile(sw, p, cols, groupName, needsWriteLine);
                }
            }
        }
    }
}
