using System;
using System.ComponentModel;
using System.Linq;

namespace AlvaVio.Library
{
    /// <summary>
    /// Раскрываемый в сетке свойств объект, свойства которого упорядочены по отображаемым именам.
    /// </summary>
    public class PropDispNameTypeConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var properties = base.GetProperties(context, value, attributes);
            if (properties == null)
                return null;
            var sorted = properties.Cast<PropertyDescriptor>()
                .OrderBy(pd => DisplayNameAttributeHlp.GetName(pd), StringComparer.CurrentCulture)
                .ToArray();
            return new PropertyDescriptorCollection(sorted);
        }
    }
}
