/*
 * Shows OPC quality values as localized flag text. The value's string form is parsed into
 * OpcQualityBits, so a number or member names that Enum.Parse accepts both work, and
 * LocalizedFlagsEnumConverter then renders the result.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using AlvaVio.Library;

namespace SelbeLia.Common.TypeConverters
{
    public class QualitiesTypeConverter : LocalizedFlagsEnumConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destType)
        {
            SelbeLia.Hlp.Pins.OpcQualityBits res = (SelbeLia.Hlp.Pins.OpcQualityBits)Enum.Parse(typeof(SelbeLia.Hlp.Pins.OpcQualityBits), value.ToString());
            return base.ConvertTo(context, culture, res, typeof(string));
        }
    }

}
