/*
 * Writes an enum property's values and their display texts as two arrays. When no display texts
 * are set, the values themselves are used in their place.
 */
using System.Linq;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.TypeDescriptions
{
    internal class EnumPropertyDescriptionSerializer : PropertyDescriptionSerializerBase
    {
        protected override object SerializeInternal(IPropertyDescription type)
        {
            var prop = type as EnumPropertyDescription;

            string[] values = prop.Values.ToArray();
            // A null DisplayValues gives a copy of Values, so the two arrays then match item for
            // item.
            var displayValues = prop.DisplayValues?.ToArray() ?? prop.Values.ToArray();

            return new
            {
                Values = values,
                DisplayValues = displayValues
            };
        }
    }
}
