using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace SelbeLia.Report.Common.BadValues
{
    /// <summary>
    /// Lets the designer expand the settings in the property grid and write them as a call to the
    /// (ignoreValues, resultQuality, integrationMode) constructor.
    /// </summary>
    public class BadValueSettingsConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor) && value != null)
            {
                var types = new[] { typeof(bool), typeof(QualityType), typeof(IntegrationModeType) };
                var constructor = typeof(BadValueSettings).GetConstructor(types);
                if (constructor != null)
                {
                    var settings = (BadValueSettings)value;
                    return new InstanceDescriptor(constructor,
                        new object[] { settings.IgnoreValues, settings.ResultQuality, settings.IntegrationMode });
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
