/*
 * Supplies the default Modbus register region for a channel setting, based on the channel's pin
 * data type. Items outside a channel, or whose context lies inside a channel group or template,
 * get null.
 */
namespace SelbeLia.Controllers.Adapters.ModbusMaster
{
    using global::Controllers.Protocols.ModbusMaster;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.SelbeLia.Common;
    using SelbeLia.Scheme.Common;
    using SelbeLia.Scheme.Services.ValueType;
    using SelbeLia.Types;

    internal class ModbusParamTypeConverter : IValueTypeConverter
    {
        public object GetDefaultValue(ItemInstance item, ItemInstance contextItem)
        {
            var channel = item.FindParent(SelbeLiaTypes.Channel, false);
            if (channel == null)
            {
                return null;
            }

            // Context items inside a channel group or template get no default.
            if ((contextItem != null) && (contextItem.FindParent(new[] { SelbeLiaTypes.ChannelGroup, SelbeLiaTypes.ChannelTemplate }, true) != null))
            {
                return null;
            }

            var accessType = channel.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
            ItemInstance pin;
            // Any channel that is not input-only is judged by its Output pin.
            if (accessType != AccessTypes.Input)
            {
                pin = channel.FindChildByRefName("Output");
            }
            else
            {
                pin = channel.FindChildByRefName("Input");
            }

            if (pin == null)
            {
                return null;
            }

            ItemInstance attrValue = AdapterUtils.GetAttrValueItem(pin);
            var netType = attrValue.GetService<ValueTypeService>().NetValueType;
            // Boolean pins default to ЛогическаяЯчейка; every other type defaults to
            // РегистрХранения.
            return (netType == typeof(bool)) ? ModbusParamType.ЛогическаяЯчейка : ModbusParamType.РегистрХранения;
        }
    }
}
