/*
 * Exports the channels under a Modbus RTU protocol item to a semicolon-separated CSV file the user
 * picks. The export custom action calls DoExport, which asks for a path, writes the header and
 * starts ExportToCSVFile at HostItem. ExportToCSVFile walks the item tree depth first. Groups and
 * channel groups extend a dotted group path. IO modules fill a shared ModuleColums object with
 * their name and device address. Each channel becomes one row that takes those module values.
 * HostItem must be assigned before the export runs.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using Controllers.Ports;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Json;
using AlvaVio.Framework.Library;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.SelbeLia.Helpers.Adapters;
using SelbeLia.Common.Helpers;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Controllers.Services.IOService;
using SelbeLia.Scheme.Services.PropertiesValidator;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Scheme.Validation;
using SelbeLia.Types;
using Controllers.Protocols.ModbusMaster;
using AlvaVio.Framework.SelbeLia.Helpers.Adapters.Controls;
using SelbeLia.Controllers.Common;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Controllers.Adapters.ModbusMaster
{
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ModbusRTUProtocolAdapter : ProtocolInstance, IInstanceAdapter
    {
        public const int PropertyTimeout = 1;
        public const int PropertyRepeatCount = 6;
        protected ItemInstance _hostItem;

        public ModbusRTUProtocolAdapter() : base(null)
        { }

        public ModbusRTUProtocolAdapter(Protocol protocol) : base(protocol)
        { }

        protected string Header { get; } = "Группа;Устройство;Адрес устройства;Параметр;Адрес;Адрес(hex);Направление;Тип;Тип значения;Комментарий";

        /// <summary>
        /// Root of the export and source of the suggested file name; DoExport reads it both through
        /// this property and through the field.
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

            // The suggested name is the host item's full name plus .csv, so a null HostItem makes
            // this line throw.
            save.FileName = _hostItem.FullName + ".csv";
            save.DefaultExt = ".csv";
            save.Filter = "Список параметров CSV (.csv)|*.csv";

            bool? result = save.ShowDialog();

            // ShowDialog gives null or false when the dialog is cancelled or closed; only true
            // goes on to write a file.
            if (result != true)
            {
                return;
            }

            // The file is overwritten rather than appended and encoded as Windows-1251, which can
            // hold the Cyrillic header and names; the using block closes the writer even if the
            // export throws.
            using (StreamWriter sw = new StreamWriter(save.FileName, false, Encoding.GetEncoding("windows-1251")))
            {
                sw.WriteLine(Header);
                ExportToCSVFile(sw, HostItem);
            }
        }

        /// <summary>
        /// Maps the access type to the Russian direction text; any other value is written by its
        /// enum name.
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
        /// Only export is offered, so the import branch of DoCustomAction is reached only when a
        /// caller passes that text itself, and it does nothing.
        /// </summary>
        public override string[] GetCustomActionsList()
        {
            return new[] { ActionExport }; // Временно отключаем импорт
        }

        /// <summary>
        /// Returns null for every action; unknown action names are ignored.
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
        /// Carries the current IO module's name and device address down the recursion. One instance
        /// is shared and overwritten, so each channel row shows the most recently visited module.
        /// Before any module is seen, address is null and String.Format writes it as an empty
        /// field.
        /// </summary>
        public class ModuleColums
        {
            public string ioModuleName;
            public int? address;
        }

        /// <summary>
        /// Items with RefName Settings rank 2, channels rank 1 and everything else ranks 0, so
        /// groups and modules are visited first, then channels, then Settings.
        /// </summary>
        private static int GetSortRank(ItemInstance item)
        {
            return item.RefName == "Settings" ? 2 : item.ItemType.Is(SelbeLiaTypes.Channel) ? 1 : 0;
        }

        /// <summary>
        /// Writes one row per channel below parent and recurses into groups and IO modules.
        /// groupName grows as a dotted path: from the empty root, group A and then nested group B
        /// give ".A" and ".A.B". needsWriteLine is passed by value, so it only tells each call
        /// whether to begin with a blank line.
        /// </summary>
        private void ExportToCSVFile(StreamWriter sw, ItemInstance parent, ModuleColums cols = null, string groupName = "", bool needsWriteLine = true)
        {
            var childs = parent.Childs;
            // Orders the children by GetSortRank before the loop, so nested groups and modules are
            // written ahead of this level's channels.
            childs.Sort(delegate (ItemInstance a, ItemInstance b)
            {
                return GetSortRank(a).CompareTo(GetSortRank(b));
            });

            // The root call creates the column holder; recursive calls pass the caller's instance
            // on.
            cols = cols ?? new ModuleColums();

            // Обязательно переводим каретку на новую строку!
            if (needsWriteLine)
            {
                sw.WriteLine();
                // Cleared so that a group with no channels of its own does not pass a blank line
                // on to its first subgroup.
                needsWriteLine = false;
            }

            foreach (ItemInstance p in childs)
            {
                // An IO module records its name and address here and then also matches the last
                // branch below, which recurses into it.
                if (p.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.System.IOModule")))
                {
                    cols.ioModuleName = p.DisplayName;
                    cols.address = AdapterUtils.GetSettingValue(p,
                        (int)(ModbusIOModuleSetting.Address), 0);
                }

                if (p.ItemType.Is(SelbeLiaTypes.Channel))
                {
                    // Вытаскиваем информацию о переменной

                    AccessTypes AccessTypeThis = p.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
                    // Unset settings fall back to ModbusParamType.РегистрХранения, address 0 and
                    // the value type enum's zero value.
                    ModbusParamType ParamType = AdapterUtils.GetSettingValue(p,
                        (int)(ModbusChannelSettings.ParamType), ModbusParamType.РегистрХранения);


                    int Adress = AdapterUtils.GetSettingValue(p,
                            (int)(ModbusChannelSettings.Address), 0);

                    ModbusValueType valType = AdapterUtils.GetSettingValue(p,
                        (int)(ModbusChannelSettings.ValueType), default(ModbusValueType));

                    string comment = (p.GetPropertyValue<string>(CommonProperties.Comment)) ?? "";
                    // Line breaks become spaces so that each channel stays on one CSV line.
                    comment = comment.Replace('\n', ' ').Replace('\r', ' ');

                    // Ten fields match the ten header columns. The address is written twice, in
                    // decimal and as at least four uppercase hex digits: 300 becomes 300;0x012C.
                    sw.WriteLine("{0};{1};{2};{3};{4};0x{5};{6};{7};{8};{9}", groupName, cols.ioModuleName,
                        cols.address, p.DisplayName, Adress, Adress.ToString("X4"), GetDirectionName(AccessTypeThis),
                        ParamType, ModbusValueTypeConvertor.ToType(valType), comment);
                    // Set after a row, so a subgroup that follows channels starts with a blank
                    // line.
                    needsWriteLine = true;
                }

                else if (p.ItemType.Is(CommonItems.GroupItem) || p.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.System.ChannelGroup")))
                {
                    // Groups and channel groups append their display name to the path.
                    ExportToCSVFile(sw, p, cols, groupName + "." + p.DisplayName, needsWriteLine);
                }
                else if (p.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.System.IOModule")))
                {
                    // IO modules keep the current path, so their channels are listed under the
                    // enclosing group.
                    ExportToCSVFile(sw, p, cols, groupName, needsWriteLine);
                }
            }
        }
    }

    public class ModbusSettings
    {
        public string ModbusParamType = "ModbusParamType";
    }
}
