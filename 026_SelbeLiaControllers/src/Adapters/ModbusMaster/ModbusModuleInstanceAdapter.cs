/*
 * Adapts a Modbus module instance to its host project item. It builds the controller item config
 * from the item's channels, exports and imports channel lists as semicolon-separated CSV,
 * regenerates channel templates for fixed module types, and answers variable-type requests for
 * channel pins. Attach has to run first: it stores the host item that the other methods read and
 * subscribes to its ChildPropertyRequested event, which Detach removes. CreateItemConfig walks the
 * channel tree, turns each channel into output and/or input pins addressed from its settings, and
 * then appends system parameter pins. Import and the fixed-type update write the same Space,
 * Address and ValueType settings that config building and export read back.
 */
namespace SelbeLia.Controllers.Adapters.ModbusMaster
{
    using global::Controllers.Configuration;
    using global::Controllers.ModuleTypes;
    using FB.TreeStruct.Properties;
    using FB.TreeStruct.Properties.Config;
    using AlvaVio.Framework.Core.Common;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using SelbeLia.Controllers.Services.ConfigurationService;
    using AlvaVio.Framework.Core.DataModel.Types;
    using AlvaVio.Framework.SelbeLia;
    using AlvaVio.Framework.SelbeLia.Common;
    using AlvaVio.Framework.SelbeLia.Common.DataModel;
    using AlvaVio.Library;
    using global::Controllers.Protocols.ModbusMaster;
    using SelbeLia.Hlp;
    using SelbeLia.Scheme.Common;
    using SelbeLia.Scheme.Helper;
    using SelbeLia.Scheme.Services.ValueType;
    using Microsoft.Win32;
    using SelbeLia.Types;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    public class ModbusModuleInstanceAdapter : ModbusModuleInstance, IInstanceAdapter, IAttachedInstanceAdapter
    {
        /// <summary>
        /// Set by Attach and cleared by Detach; config building, export, import and the fixed-type
        /// update all read it, so they expect the adapter to be attached.
        /// </summary>
        protected ItemInstance _hostItem;
        /// <summary>
        /// Weight attached to the VarType value this adapter supplies; requests already carrying
        /// this weight or more are left alone.
        /// </summary>
        private const int ValueTypeValueWeight = 99;

        public ModbusModuleInstanceAdapter(string typeID)
            : base(typeID)
        { }
        
        // IInstanceAdapter
        public ItemInstance HostItem
        {
            get { return _hostItem; }
            set { _hostItem = value; }
        }

        // IInstanceAdapter
        public void CreateConfig(ControllerConfiguration config)
        { }

        //IInstanceAdapter
        public void UpdateItemInProject()
        {
            // Only fixed module types can be regenerated here; any other type throws
            // InvalidOperationException.
            if (Type is FixedType)
            {
                UpdateItemInProjectFixedType((FixedType)Type);
            }
            else
            {
                //for other modules - custom implementation
                throw new InvalidOperationException();
            }
        }

        // ModuleInstance
        public override ItemConfig CreateItemConfig(TaskConfig task)
        {
            ModbusModuleConfig config = new ModbusModuleConfig(task, this);
            // Read once and passed to every GetModbusRequestType call, so all pins of the module
            // use the same grouping mode.
            bool useGroupRequests = GetPropertyValue<bool>(GroupRequests);

            List<ModbusModuleConfig.ModbusPinDef> pins = new List<ModbusModuleConfig.ModbusPinDef>();
            List<ModbusModuleConfig.ModbusPinDef> pouts = new List<ModbusModuleConfig.ModbusPinDef>();

            // Created lazily, only when some channel has a nonzero ChannelId; it stays null when
            // there are none, and no channel-ID property is added.
            PinPropertyInstance channelIDsProps = null;

            // Collects the index of every pin created, including system parameter pins, in
            // creation order; it becomes the index list of the channel-ID property.
            List<int> pinIds = new List<int>();
            HostItem.NavigateChildsWithCondition(channelItem =>
            {
                try
                {
                    if (!channelItem.ItemType.Is(SelbeLiaTypes.Channel))
                    {
                        // The callback returns true only for the host itself, channel groups and
                        // group items; any other non-channel item returns false.
                        return ReferenceEquals(channelItem, HostItem) || channelItem.ItemType.Is(SelbeLiaTypes.ChannelGroup) || channelItem.ItemType.Is(CommonItems.GroupItem);
                    }
                    // Если не INPUT
                    AccessTypes chAccess = channelItem.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
                    // ModbusParamType
                    var paramType = AdapterUtils.GetSettingValue(channelItem, ModbusAddressing.Space, ModbusParamType.РегистрХранения);
                    // Address
                    var address = AdapterUtils.GetSettingValue(channelItem, ModbusAddressing.Address, 0);
                    // ModbusValueType
                    var valueType = AdapterUtils.GetSettingValue(channelItem, ModbusAddressing.ValueType, ModbusValueType.INT16);
                    // ChannelId
                    int chId = channelItem.GetPropertyValue<int>(SelbeLiaProperties.ChannelId);

                    // The property instance is created at the first channel with an ID, before
                    // either pin branch writes into it by pin index.
                    if ((chId != 0) && (channelIDsProps == null))
                    {
                        channelIDsProps = new PinPropertyInstance(SysProperties.ChannelIDsPropertyType, null);
                    }

                    // Input channels get no output pin. InputOutput channels pass both this check
                    // and the next one, so they get two pins with the same address and types.
                    if (chAccess != AccessTypes.Input)
                    {
                        // The final argument is always true for the output pin.
                        int pinOutIndex = ControllerConfigurationService.AddModuleChannelConfig(config, 
                            channelItem.FindChildByRefName("Output"), channelItem, SelbeLia.Hlp.PinType.Pout, 0, true);
                        if (chId != 0)
                        {
                            channelIDsProps[pinOutIndex] = chId;
                        }
                        pinIds.Add(pinOutIndex);

                        ModbusModuleConfig.ModbusPinDef pinDefOut = new ModbusModuleConfig.ModbusPinDef
                                                                        {
                                                                            FBIndex = (short)pinOutIndex,
                                                                            ParamType = paramType,
                                                                            ValueType = valueType,
                                                                            RequestType = ModbusModuleConfig.GetModbusRequestType(SelbeLia.Hlp.PinType.Pout, paramType, valueType, useGroupRequests),
                                                                            Address = address
                                                                        };
                        pins.Add(pinDefOut);
                    }

                    // Output-only channels get no input pin.
                    if (chAccess != AccessTypes.Output)
                    {
                        // The final argument is true only for pure Input channels, so an
                        // InputOutput channel passes true for its output pin and false for its
                        // input pin.
                        int pinInIndex = ControllerConfigurationService.AddModuleChannelConfig(config, channelItem.FindChildByRefName("Input"), channelItem, SelbeLia.Hlp.PinType.Pin, 0, chAccess == AccessTypes.Input);
                        if (chId != 0)
                        {
                            channelIDsProps[pinInIndex] = chId;
                        }
                        pinIds.Add(pinInIndex);

                        ModbusModuleConfig.ModbusPinDef pinDefIn = new ModbusModuleConfig.ModbusPinDef
                                                                        {
                                                                            FBIndex = (short)pinInIndex,
                                                                            ParamType = paramType,
                                                                            ValueType = valueType,
                                                                            RequestType = ModbusModuleConfig.GetModbusRequestType(SelbeLia.Hlp.PinType.Pin, paramType, valueType, useGroupRequests),
                                                                            Address = address
                                                                        };
                        pouts.Add(pinDefIn);
                    }
                }
                catch (Exception ex)
                {
                    // A failing channel is logged and recorded in the configuration's error list
                    // against that item. The callback still returns true, so the remaining
                    // channels are processed.
                    TimedTrace.WriteException(false, ex, channelItem.FullNameWithId);
                    ((ControllerConfiguration)task.Config).Errors.AddError(ex, channelItem);
                }
                return true;
            });

            // Starts at the index the first system parameter pin gets and is incremented after
            // each add, so the system-parameter IDs match their pin indexes (e.g. with 4 pins
            // they get 4, 5, ...).
            int idx = config.Pins.Count;
            // System parameter pins are appended after all channel pins, and pinIds gets one index
            // per returned item.
            ItemInstance[] sysParamItems = AdapterUtils.AddModuleSystemParams(_hostItem, config, true);
            for (int i = 0; i < sysParamItems.Length; i++)
            {
                pinIds.Add(idx++);
            }

            // Counted after the system parameters are added, so PinCount covers channel and system
            // pins alike. PinScaleIDs gets one zero-initialised byte per pin.
            config.PinCount = (ushort)config.Pins.Count;
            config.PinScaleIDs = new byte[config.PinCount];

            // The pin index list covers every pin, but IDs were written only at the indexes of
            // channels with a nonzero ChannelId.
            if (channelIDsProps != null)
            {
                config.Properties.Add(new PropertyConfig(channelIDsProps, pinIds.ToArray()));
            }

            config.Init(this, pins, pouts);

            return config;
        }

        // Не IInstanceAdapter
        protected override void DoExport()
        {
            // The suggested file name is the host item's full name with a .csv extension.
            var saveFileDialog = new SaveFileDialog
            {
                FileName = this._hostItem.FullName + ".csv",
                DefaultExt = ".csv",
                Filter = "Список параметров CSV (.csv)|*.csv"
            };

            bool? result = saveFileDialog.ShowDialog();

            // ShowDialog returns a nullable bool, so a cancelled dialog (false) and a null result
            // both return without writing.
            if (!(result == true))
            {
                return;
            }

            // Save document
            using (StreamWriter sw = new StreamWriter(saveFileDialog.FileName, false, Encoding.GetEncoding("windows-1251")))
            {
                ExportToCSVFile(sw);
            }
        }

        /// <summary>
        /// Maps the channel access type to the Access column of the CSV; any other value is written by
        /// its enum name.
        /// </summary>
        private static string GetDirectionName(AccessTypes accessType)
        {
            switch (accessType)
            {
                case AccessTypes.Input:
                    return "Read";
                case AccessTypes.Output:
                    return "Write";
                case AccessTypes.InputOutput:
                    return "ReadWrite";
                default:
                    return accessType.ToString();
            }
        }

        // Не IInstanceAdapter
        public override void ExportToCSVFile(StreamWriter sw)
        {
            //Заголовок
            sw.WriteLine("Name;Region;Address;DataType;Access;ByteOrder;Comment");

            string groupPath = null;

            // Only Channel items produce rows; other children of the host are skipped.
            foreach (var channelItem in HostItem.UngroupedChilds)
            {
                if (channelItem.ItemType.Is(SelbeLiaTypes.Channel))
                {
                    // A channel directly under a group item takes the group's ungrouped name as
                    // its path; other channels get an empty path.
                    string path = channelItem.Parent.ItemType.Is(CommonItems.GroupItem) ? channelItem.Parent.UngroupedName : string.Empty;
                    // groupPath starts as null, so no blank line comes before the first channel.
                    // After that, a blank line is written each time the path differs from the
                    // previous channel's, separating groups.
                    if (path != groupPath && groupPath != null)
                    {
                        sw.WriteLine();
                    }
                    groupPath = path;

                    // Missing settings fall back to the same defaults used when building the
                    // config: РегистрХранения, address 0 and INT16.
                    var paramType = AdapterUtils.GetSettingValue(channelItem, ModbusAddressing.Space, ModbusParamType.РегистрХранения);
                    var region = paramType.ToModbusStandardizedName();
                    
                    var address = AdapterUtils.GetSettingValue(channelItem, ModbusAddressing.Address, 0);
                    
                    var valueType = AdapterUtils.GetSettingValue(channelItem, ModbusAddressing.ValueType, ModbusValueType.INT16);
                    var netValueType = valueType.ToType();
                    var simpleType = netValueType.ToModbusStandardizedTypeNameString();
                    
                    
                    var accessType = channelItem.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);

                    // ModbusBytesFormat is read from the host item, not the channel, so every row
                    // of one module shows the same byte order, defaulting to AB.
                    var od = AdapterUtils.GetSettingValue(HostItem, "ModbusBytesFormat", Modbus8BFormat.AB);
                    // The byte-order column is the enum member name with any underscores removed.
                    var endian = od.ToString().Replace("_", "");
                    var comment = channelItem.GetPropertyValue<string>(CommonProperties.Comment) ?? "";
                    // Line breaks in the comment become spaces, so each channel stays on one CSV
                    // line.
                    comment = comment.Replace('\n', ' ').Replace('\r', ' ');
                    sw.WriteLine("{0};{1};{2};{3};{4};{5};{6}",
                                    channelItem.DisplayName,
                                    region,
                                    address,
                                    simpleType,
                                    GetDirectionName(accessType),
                                    endian,
                                    comment);
                }
            }
        }

        protected override void ImportItem(string name, SelbeLia.Hlp.PinType pinType, int address, Type valueType, ModbusParamType paramType, string comment, Dictionary<int, FB.ItemDef> updatedItems, Dictionary<FB.PinDef, string> commentItems)
        {
            // Every dot-separated part except the last names a group level below the host; the
            // last part names the channel. For example, "Pump.Speed" finds or creates group Pump
            // under the host and then channel Speed inside it.
            string[] pathParts = name.Split('.');
            ItemInstance curParent = HostItem;
            for (int i = 0; i < pathParts.Length - 1; i++)
            {
                string itemName = FB.ItemDef.CorrectName(pathParts[i]);
                ItemInstance group = curParent.FindChildByDisplayName(itemName);
                if (group == null)
                {
                    // Missing group levels are created as group items, so later names with the
                    // same prefix reuse them.
                    curParent = curParent.ManagementService.InsertChild(CommonItems.GroupItem, itemName, null);
                }
                else
                {
                    curParent = group;
                }
            }

            // Items
            string channelName = FB.ItemDef.CorrectName(pathParts.Last());
            // An existing channel with the same corrected name is updated in place rather than
            // duplicated.
            ItemInstance item = curParent.FindChildByDisplayName(channelName);
            if (item == null)
            {
                item = curParent.ManagementService.InsertChild(SelbeLiaTypes.Channel, channelName, null);
            }

            // AccessType
            var accessType = AccessTypes.Output;
            if (pinType == SelbeLia.Hlp.PinType.InputOutput)
            {
                accessType = AccessTypes.InputOutput;
            }

            if (pinType == SelbeLia.Hlp.PinType.Pin)
            {
                accessType = AccessTypes.Input;
            }

            AdapterUtils.SetSettingValue(item, ModbusAddressing.Space, paramType);
            AdapterUtils.SetSettingValue(item, ModbusAddressing.Address, address);


            // The .NET type is mapped back to a Modbus value type, reversing the ToType mapping
            // used by export.
            ModbusValueType st = valueType.FromType();
            AdapterUtils.SetSettingValue(item, ModbusAddressing.ValueType, st);
            item.SetProperty(SchemeProperties.AccessType, accessType);

            // Pin-typed channels set the type on their Input child; Pout and InputOutput channels
            // set it on their Output child.
            ItemInstance attr = item.FindChildByRefName(pinType == SelbeLia.Hlp.PinType.Pin ? "Input" : "Output");
            attr.GetService<ValueTypeService>().NetValueType = valueType;

            // An empty or missing comment leaves any existing comment on the channel unchanged.
            if (!string.IsNullOrEmpty(comment))
            {
                item.SetProperty(CommonProperties.Comment, comment);
            }
        }

        public void UpdateItemInProjectFixedType(FixedType thisType)
        {
            // The project's own UserTypes is used only if it holds SYSTEM_LREAL_PARAM; otherwise
            // the main library's UserTypes is used. The bool and DINT parameter types below come
            // from whichever is chosen.
            var userTypes = _hostItem.ProjectInstance.RootItem.FindChildByRefName("UserTypes");
            if (userTypes == null || userTypes.FindChildByRefName("SYSTEM_LREAL_PARAM") == null)
            {
                userTypes = _hostItem.ProjectInstance.RootItem.FindChildByRefName("LibraryRoot/MainLibrary/UserTypes");
            }

            var boolParam = userTypes.FindChildByRefName("SYSTEM_BOOL_PARAM");
            var intParam = userTypes.FindChildByRefName("SYSTEM_DINT_PARAM");

            string name = thisType.Name;

            // Any type name containing "ET" counts as ET. ET names and the two listed М- names
            // select UINT32 instead of INT32 for CI channels.
            bool isET = name.Contains("ET");
            bool isISaGRAF = isET || new[] { "М-7080", "М-7088" }.Contains(name);

            // baseAddress applies only to the CI group. For example, ET-7016 starts at 32, another
            // ET name such as ET-7060 at 16, and all others at 0.
            int baseAddress = 0; //для "ET-7002", "ET-7016", "ET-7026" есть смещение по адресам.
            if (new[] { "ET-7002", "ET-7016", "ET-7026" }.Contains(name))
                baseAddress = 32;
            else if (isET) baseAddress = 16;

            //AI
            UpdateGroupItems("AI", null, thisType.AI, thisType.StartNumber, false, intParam, ModbusValueType.INT16, ModbusParamType.INPUT_REGISTER);
            //AO
            UpdateGroupItems("AO", null, thisType.AO, thisType.StartNumber, true, intParam, ModbusValueType.INT16, ModbusParamType.РегистрХранения);
            //DI
            UpdateGroupItems("DI", null, thisType.DI, thisType.StartNumber, false, boolParam, ModbusValueType.BIT, ModbusParamType.DISCRETE_INPUT);
            //DO
            UpdateGroupItems("DO", null, thisType.DO, thisType.StartNumber, true, boolParam, ModbusValueType.INT16, ModbusParamType.ЛогическаяЯчейка);
            //CI
            UpdateGroupItems("CI", null, thisType.CI, thisType.StartNumber, false, intParam, isISaGRAF ? ModbusValueType.UINT32 : ModbusValueType.INT32, ModbusParamType.INPUT_REGISTER, baseAddress);
            //CO
            UpdateGroupItems("CI_Сброс", null, thisType.CI, thisType.StartNumber, true, boolParam, ModbusValueType.BIT, ModbusParamType.ЛогическаяЯчейка, isET ? 34 : 512);
        }

        private void UpdateGroupItems(string groupName, string innerName, int count, int startNumber, bool output, ItemInstance typeName, ModbusValueType modbusValueType, ModbusParamType paramType, int baseAddress = 0)
        {
            ItemInstance group = _hostItem.FindChildByRefName(groupName);
            // A same-named child that is not a channel template is deleted and rebuilt, so the
            // group always ends up as a ChannelTemplate.
            if (group != null && !group.ItemType.Is(SelbeLiaTypes.ChannelTemplate))
            {
                group.ManagementService.Delete(false);
                group = null;
            }

            if (group == null)
            {
                // A missing group is not created when the type has no channels of this kind. An
                // existing template is kept and its count set to 0.
                if (count == 0) return;
                var faultItem = _hostItem.FindChildByRefName("Fault");
                // The new template is inserted with the host's Fault child passed to InsertChild.
                group = _hostItem.ManagementService.InsertChild(SelbeLiaTypes.ChannelTemplate, faultItem, groupName, null, null);
            }

            group.SetProperty(SelbeLiaProperties.ChannelCounts, count);

            // The name template is set only when numbering starts at 1; otherwise the template's
            // own naming is left as is.
            if (startNumber == 1)
            {
                group.SetProperty(SelbeLiaProperties.ChannelNameTemplate, "{Number1}");
            }

            // Input groups do not get an AccessType here and keep whatever the template provides.
            if (output)
            {
                group.SetProperty(SchemeProperties.AccessType, AccessTypes.Output);
            }

            AdapterUtils.SetSettingValue(group, ModbusAddressing.Space, paramType);
            AdapterUtils.SetSettingValue(group, ModbusAddressing.ValueType, modbusValueType);
            ItemInstance addressItem = AdapterUtils.SetSettingValue(group, ModbusAddressing.Address, baseAddress);
            var cellsCount = ModbusModuleConfig.GetSpanCellsCount(paramType, modbusValueType);
            // VarIncrement is set on the address setting only when one value spans more than one
            // cell for this region and value type.
            if ( cellsCount > 1)
                addressItem.SetProperty(SchemeProperties.VarIncrement, cellsCount);

            ItemInstance value = output ? group.FindChildByRefName("Output") : group.FindChildByRefName("Input");
            // Links the template's Input or Output pin to the given parameter type item through
            // LinkHasType.
            value.GetService<AlvaVio.Framework.Core.Services.Item.LinksManagement.LinksManagementService>().SetLink(SchemeLinks.LinkHasType, typeName, null);
        }

        // IAttachedInstanceAdapter
        public bool Attach(ItemInstance hostItem)
        {
            HostItem = hostItem;
            // The handler stays subscribed until Detach, which must be called on the same adapter
            // before HostItem is replaced.
            hostItem.ChildPropertyRequested += HostItemOnChildPropertyRequested;
            return true;
        }

        // IAttachedInstanceAdapter
        public void Detach()
        {
            HostItem.ChildPropertyRequested -= HostItemOnChildPropertyRequested;
            HostItem = null;
        }

        private void HostItemOnChildPropertyRequested(ItemInstance sender, PropertyRequestedEventArgs args)
        {
            // Acts only on VarType requests for attribute items that are channel input or output
            // parameters, and only when the value offered so far weighs less than 99.
            if (ReferenceEquals(args.Item.ItemType, SchemeTypes.Attribute) &&
                ReferenceEquals(args.PropertyType, SchemeProperties.VarType) &&
                (args.ValueWeight < ValueTypeValueWeight) && SelbeLiaUtils.IsChannelInOrOutParam(args.Item))
            {
                var channel = args.Item.Parent;
                ModbusValueType valueType = AdapterUtils.GetSettingValue(channel, ModbusAddressing.ValueType, ModbusValueType.INT16);
                // REAL is reported as double; every other value type uses its ToType mapping, and
                // the result is converted to an ST type name.
                var netType = (valueType == ModbusValueType.REAL) ? typeof(double) : valueType.ToType();
                args.SetValue(DataTypesHelper.TypeToST(netType), ValueTypeValueWeight, null, PropertyRequestedEventArgs.DenyCacheTagArr, null, false);
            }
        }
    }
}
