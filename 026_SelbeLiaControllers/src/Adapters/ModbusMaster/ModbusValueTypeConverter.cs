/*
 * Supplies the default Modbus value type for an item inside a channel, taken from the .NET type of
 * the channel's value. It returns null when the item has no enclosing channel, when contextItem
 * lies inside a channel group or channel template, or when the needed value child is missing.
 * Input channels read their Input child; every other access type, Write and ReadWrite included,
 * reads Output. A double maps to Вещественный, and any other type goes through
 * ModbusValueTypeConvertor.FromType.
 */
using Controllers.Protocols.ModbusMaster;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;
using System;

namespace SelbeLia.Controllers.Adapters.ModbusMaster
{
    internal class ModbusValueTypeConverter : IValueTypeConverter
    {
        public object GetDefaultValue(ItemInstance item, ItemInstance contextItem)
        {
            ItemInstance channel = item.FindParent(SelbeLiaTypes.Channel, false);
            if (channel == null)
                return null;

            if (contextItem?.FindParent(new[] { SelbeLiaTypes.ChannelGroup, SelbeLiaTypes.ChannelTemplate }, true) != null)
                return null;

            AccessTypes accessType = channel.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
            ItemInstance valueItem;
            if (accessType != AccessTypes.Input)
            {
                valueItem = channel.FindChildByRefName("Output");
            }
            else
            {
                valueItem = channel.FindChildByRefName("Input");
            }

            if (null == valueItem)
                return null;

            ItemInstance attrsItem = AdapterUtils.GetAttrValueItem(valueItem);
            Type netValueType = attrsItem.GetService<ValueTypeService>().NetValueType;

            if (netValueType == typeof(double))
                return ModbusValueType.Вещественный;

            return ModbusValueTypeConvertor.FromType(netValueType);
        }
    }
}
