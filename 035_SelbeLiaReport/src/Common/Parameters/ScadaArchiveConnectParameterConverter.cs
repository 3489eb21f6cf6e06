/*
 * A TypeConverter for ScadaArchiveConnectParameter with two jobs. It exposes the value's own
 * properties so the object can be expanded in a property grid. It also lets designer code
 * serialization describe an instance as a call to its seven-argument constructor, through an
 * InstanceDescriptor.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace SelbeLia.Report.Common.Parameters
{
    public class ScadaArchiveConnectParameterConverter : TypeConverter
    {
        /// <summary>
        /// Returns the value's own properties, filtered by the given attributes. Together with
        /// GetPropertiesSupported returning true, this makes the object expandable in a property
        /// grid.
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
            // Adds InstanceDescriptor to the base conversions so a code serializer can emit a
            // constructor call for the value.
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor) && value != null)
            {
                // These types must match a public constructor exactly and in this order. Otherwise
                // GetConstructor returns null and conversion falls through to the base converter.
                Type[] ctor = new Type[] { typeof(string), typeof(string), typeof(Type),
                    typeof(int),
                    typeof(string), typeof(string), typeof(string)};

                ConstructorInfo ci = typeof(ScadaArchiveConnectParameter).GetConstructor(ctor);
                if (ci != null)
                {
                    ScadaArchiveConnectParameter param = (ScadaArchiveConnectParameter)value;

                    // The argument order must stay aligned with the type array above; for example,
                    // ConnectionInternalID fills the single int slot. A value of any other type
                    // makes the cast throw InvalidCastException.
                    object[] ctorparams = new object[] { param.Name, param.NameInternal, param.TypeInternal,
                        param.ConnectionInternalID,
                        param.ConnectionID, param.ConnectionName, param.ConnectionPath };
                    return new InstanceDescriptor(ci, ctorparams);
                }
            }

            // Reached for other target types, for a null value, or when no matching constructor
            // exists. The base converter then handles or rejects the conversion.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
