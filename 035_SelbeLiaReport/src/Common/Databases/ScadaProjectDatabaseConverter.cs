/*
 * Lets designer code serialization recreate a ScadaProjectDatabase by emitting a call to its
 * (string, string) constructor with the database's Name and Alias. For property grids it also
 * exposes the database's own properties.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using AlvaVio.Library.Extensions;
using AlvaVio.Library.Extensions.Simple;

namespace SelbeLia.Report.Common.Databases;

public class ScadaProjectDatabaseConverter : TypeConverter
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

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        // Conversion happens only for an InstanceDescriptor target and a value that passes
        // NotNull. Otherwise, and also when ScadaProjectDatabase has no (string, string)
        // constructor, the base converter is used.
        if (destinationType == typeof(InstanceDescriptor) && value.NotNull())
        {
            var types = new[] { typeof(string), typeof(string) };
            var constructor = typeof(ScadaProjectDatabase).GetConstructor(types);

            if (constructor != null)
            {
                var database = (ScadaProjectDatabase)value;
                // The argument order must follow the constructor's parameters: name first, then
                // alias.
                var arguments = new object[] { database.Name, database.Alias };
                return new InstanceDescriptor(constructor, arguments);
            }
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}
