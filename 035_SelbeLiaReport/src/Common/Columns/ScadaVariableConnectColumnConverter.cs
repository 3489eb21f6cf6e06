/*
 * Lets designer code serialization rebuild a ScadaVariableConnectColumn. It returns an
 * InstanceDescriptor for the eight-parameter constructor: name in source, name, alias, type, then
 * the four connection fields. It also exposes the column's own properties for the grid.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using SelbeLia.Report.Common.BadValues;
using Stimulsoft.Base;

namespace SelbeLia.Report.Common.Columns
{
    public class ScadaVariableConnectColumnConverter : TypeConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(value, attributes);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor) && value != null)
            {
                // This signature must match the column's constructor in order. If no constructor
                // matches, ci is null and conversion goes to base.
                var types = new[]
                    { typeof(string), typeof(string), typeof(string), typeof(Type), typeof(int), 
                        typeof(string), typeof(string), typeof(string)
                    };
                var ci = typeof(ScadaVariableConnectColumn).GetConstructor(types);
                if (ci != null)
                {
                    // The cast throws if the value is not a ScadaVariableConnectColumn. The values
                    // follow the same order as the types above.
                    var column = (ScadaVariableConnectColumn)value;
                    var values = new object[] { column.NameInSource, column.Name, column.Alias, column.Type, column.ConnectionInternalID, column.ConnectionID, column.ConnectionName, column.ConnectionPath};
                    return new InstanceDescriptor(ci, values);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
