/*
 * Builds the configuration of a user-defined module whose channels may be nested in groups.
 * CreateItemConfig lets the base create a SimpleModuleConfig. AddItems then walks HostItem
 * recursively, adding pins per channel through AddChannel and recording each group's first pin and
 * pin count. As it goes, it collects the item behind each added pin in order. System parameter
 * items are appended to that list. Per-position property arrays (item ids, nonzero channel ids,
 * and settings declared under ChannelsSettings) are filled from it and added to the config.
 * CreateConfig and UpdateItemInProject do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Controllers.Configuration;
using Controllers.ModuleTypes;
using Controllers.ModuleTypes.DerivedTypes;
using FB;
using FB.TreeStruct;
using FB.TreeStruct.Properties;
using FB.TreeStruct.Properties.Config;
using AlvaVio.Framework.Core.DataModel.Instances;
using ItemInstance = AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;

namespace SelbeLia.Controllers.Adapters.Modules
{
    public class UserModuleInstanceAdapter : UserModuleInstance, IInstanceAdapter
    {
        #region Fields

        ItemInstance _hostItem;
        #endregion // Fields

        #region Constructors

        public UserModuleInstanceAdapter(string typeID)
            : base(typeID)
        {
        }

        #endregion // Constructors

        #region Methods

        #region IInstanceAdapter Members

        public ItemInstance HostItem
        {
            get { return _hostItem; }
            set { _hostItem = value; }
        }

        public void CreateConfig(ControllerConfiguration config)
        {
        }

        public void UpdateItemInProject()
        {
        }

        #endregion // IInstanceAdapter Members

        public override ItemConfig CreateItemConfig(TaskConfig task)
        {
            
            SimpleModuleConfig result = (SimpleModuleConfig)base.CreateItemConfig(task);
            List<ItemInstance> pinItems = new List<ItemInstance>();
            int groupIndex = 0;
            // The walk starts at HostItem with groupIndex 0. The counter is shared by reference
            // across all nested groups.
            AddItems(result, HostItem, pinItems, ref groupIndex);
            ItemInstance[] systemParams = AdapterUtils.AddModuleSystemParams(this._hostItem, result, false);
            // pinItems now lists channel items followed by system parameter items. Its positions
            // index every property array filled below.
            pinItems.AddRange(systemParams);
            // The argument is the number of task pins from FirstPinInArrayTask onward. For
            // example, 20 task pins and FirstPinInArrayTask 12 give 8.
            result.SetPins(task.Pins.Count - result.FirstPinInArrayTask);
            // Дополнительные параметры из инстанции
            Dictionary<string, PinPropertyInstance> properties = new Dictionary<string, PinPropertyInstance>();
            var settings = HostItem.FindChildByRefName("ChannelsSettings");
            if (settings != null)
            {
                
                // Each SystemSetting becomes an empty property keyed by its RefName, carrying its
                // id, category and .NET type name. A repeated RefName replaces the earlier entry.
                foreach (ItemInstance setting in settings.GetUngrouppedChildElements(SelbeLiaTypes.SystemSetting, false))
                {
                    var settingID = setting.GetPropertyValue<int>("SettingId");
                    var settingCategory = setting.GetPropertyValue<int>("SettingCategory");
                    var valueType = setting.GetService<ValueTypeService>().NetValueType.FullName;
                    properties[setting.RefName] = new PinPropertyInstance(
                        new PropertyType() { PropID = settingID, Category = (PropertyCategory)settingCategory, Type = valueType }, null);
                }
            }

            // indexes is simply 0..n-1, and every property config added below shares it.
            int[] indexes = new int[pinItems.Count];
            var idArray = new PinPropertyInstance(SysProperties.PinIDsPropertyType, null);
            PinPropertyInstance channelID = null;
            for (int i = 0; i < pinItems.Count; i++)
            {
                indexes[i] = i;
                idArray[i] = (int)pinItems[i].Id;
                var itemChannelID = pinItems[i].GetPropertyValue<int>(SelbeLiaProperties.ChannelId);
                // A ChannelId of 0 means no id. The channel-id property is created only when some
                // item has a nonzero id, and positions with 0 are left unset.
                if (itemChannelID != 0)
                {
                    if (channelID == null)
                    {
                        channelID = new PinPropertyInstance(SysProperties.ChannelIDsPropertyType, null);
                    }
                    channelID[i] = itemChannelID;
                }
                foreach (var kvp in properties)
                {
                    // Each pin item's own value for the setting is read by name. A null result
                    // leaves that position empty.
                    var propValue = AdapterUtils.GetSettingValue<object>(pinItems[i], kvp.Key, null);
                    if (propValue != null)
                    {
                        kvp.Value[i] = propValue;
                    }
                }
            }
            result.Properties.Add(new PropertyConfig(idArray, indexes));
            if (channelID != null)
            {
                result.Properties.Add(new PropertyConfig(channelID, indexes));
            }

            foreach (var kvp in properties)
            {
                result.Properties.Add(new PropertyConfig(kvp.Value, indexes));
            }

            return result;
        }
        private void AddItems(SimpleModuleConfig config, ItemInstance groupItem, List<ItemInstance> channels, ref int groupIndex)
        {
            // currIndex is this group's index in its FirstParamInGroup and ParamCountInGroup
            // entries. It defaults to the index passed in.
            int currIndex = groupIndex;
            int groupNumber = 0;
            if (groupItem.ItemType.Is(SelbeLiaTypes.ChannelGroup))
            {
                // A ChannelGroup uses its own ChannelId. A plain GroupItem borrows the ChannelId
                // of its first Channel child. Any other item, such as the host, gets 0.
                groupNumber = groupItem.GetPropertyValue<int>(SelbeLiaProperties.ChannelId);
            }
            else if (groupItem.ItemType.Is(AlvaVio.Framework.Core.Common.CommonItems.GroupItem))
            {
                ItemInstance subElem = groupItem.OrderedChilds.FirstOrDefault(item => item.ItemType.Is(SelbeLiaTypes.Channel));
                if (subElem != null)
                {
                    groupNumber = subElem.GetPropertyValue<int>(SelbeLiaProperties.ChannelId);
                }
            }
            // groupNumber, по-видимому, это Index в конфиге.
            if (groupNumber > 0)
            {
                // A positive number overrides the sequential index and raises the counter so later
                // groups continue past it. For example, with groupIndex 2 and number 5, this group
                // uses 5 and a following unnumbered group gets 6.
                currIndex = groupNumber;
                if (groupNumber > groupIndex)
                {
                    groupIndex = groupNumber;
                }
            }

            var beginCount = config.Pins.Count;
            foreach (ItemInstance item in groupItem.OrderedChilds)
            {
                if (item.ItemType.Is(SelbeLiaTypes.Channel))
                {
                    AddChannel(config, channels, item);
                }
                else if (item.ItemType.Is(AlvaVio.Framework.Core.Common.CommonItems.GroupItem) ||
                    item.ItemType.Is(SelbeLiaTypes.ChannelGroup))
                {
                    // The counter is incremented before recursing, so a nested group without its
                    // own number takes the next sequential index.
                    groupIndex++;
                    AddItems(config, item, channels, ref groupIndex);
                }
            }
            // These entries are written after the children, so a group's pin count includes the
            // pins of its nested groups. beginCount was captured before them.
            config.Properties.Add(new PropertyConfig(PropertyCategory.FirstParamInGroup, currIndex, beginCount));
            config.Properties.Add(new PropertyConfig(PropertyCategory.ParamCountInGroup, currIndex, config.Pins.Count - beginCount));
        }

        private static void AddChannel(SimpleModuleConfig config, List<ItemInstance> channels, ItemInstance channelItem)
        {
            var accessType = channelItem.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
            // Any access type other than Input adds an Output pin, and any type other than Output
            // adds an Input pin. A channel with neither value adds two pins, output first, and is
            // listed twice so pinItems stays aligned with the pins.
            if (accessType != AccessTypes.Input)
            {
                var outIndex = ControllerConfigurationService.AddModuleChannelConfig(config, channelItem.FindChildByRefName("Output"), channelItem,
                                                                                     PinType.Pout, 0, true);
                channels.Add(channelItem);
            }
            if (accessType != AccessTypes.Output)
            {
                // The input pin's flag is true only for pure input channels.
                var inIndex = ControllerConfigurationService.AddModuleChannelConfig(config, channelItem.FindChildByRefName("Input"), channelItem,
                                                                                    PinType.Pin, 0, accessType == AccessTypes.Input);
                channels.Add(channelItem);
            }
            
            // A single pure input channel switches the config's PinType from Pout to Pin. Nothing
            // here switches it back.
            if (accessType == AccessTypes.Input && config.PinType == PinType.Pout)
            {
                config.PinType = PinType.Pin;
            }
        }
        #endregion // Methods
    }
}
