/*
 * Lets designer code serialization rebuild a ScadaArchiveConnectColumn. It turns the column into
 * an InstanceDescriptor that names its 18-parameter constructor and the 18 current property
 * values. It also reports the column's own properties so the grid can expand it. Any other
 * conversion goes to the base TypeConverter.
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
    public class ScadaArchiveConnectColumnConverter : TypeConverter
    {
        /// <summary>
        /// Returns the properties of the value being edited, which lets the grid show them as child
        /// rows.
        /// </summary>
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
            // Only InstanceDescriptor requests with a non-null value are handled here. Everything
            // else goes to base.ConvertTo.
            if (destinationType == typeof(InstanceDescriptor) && value != null)
            {
                // This signature must match a public constructor exactly, in both type and order.
                // The list has 18 entries: eight for the name and connection, two bools, three
                // enums, a bool, a double and three BadValueSettings. If no constructor matches,
                // ci is null and the request falls through to base.
                var types = new[]
                    { typeof(string), typeof(string), typeof(string), typeof(Type), typeof(int), 
                        typeof(string), typeof(string), typeof(string), 
                        typeof(bool), typeof(bool),
                        typeof(AggregateType), typeof(DataAttributeType), typeof(IntegrationMethodType),
                        typeof(bool), typeof(double), 
                        typeof(BadValueSettings), typeof(BadValueSettings), typeof(BadValueSettings)
                    };
                var ci = typeof(ScadaArchiveConnectColumn).GetConstructor(types);
                if (ci != null)
                {
                    // The cast throws if the value is not a ScadaArchiveConnectColumn.
                    var column = (ScadaArchiveConnectColumn)value;
                    // The values must line up one-to-one with the types array above, so
                    // FormatValue and Main go to the two bools and StopSettings, BadSettings and
                    // UncertainSettings go to the three settings parameters. Reordering either
                    // array without the other would bind properties to the wrong arguments.
                    var values = new object[] { column.NameInSource, column.Name, column.Alias, column.Type, column.ConnectionInternalID, column.ConnectionID, column.ConnectionName, column.ConnectionPath,
			 column.FormatValue, column.Main, 
			 column.AggregateDataType, column.OutDataAttribute, column.IntegrationMethod, 
                         column.IncludeIntervalBounds, column.ProcessingParameter,
                         column.StopSettings, column.BadSettings, column.UncertainSettings};
                    return new InstanceDescriptor(ci, values);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
