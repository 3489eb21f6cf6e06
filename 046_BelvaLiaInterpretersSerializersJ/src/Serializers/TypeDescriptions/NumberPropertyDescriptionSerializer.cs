/*
 * Writes a number property's minimum, maximum and integer flag under the keys Min, Max and
 * IsInteger, which are taken from the property names.
 */
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.TypeDescriptions
{
    internal class NumberPropertyDescriptionSerializer : PropertyDescriptionSerializerBase
    {
        protected override object SerializeInternal(IPropertyDescription type)
        {
            var prop = type as NumberPropertyDescription;
            return new
            {
                prop.Min,
                prop.Max,
                prop.IsInteger
            };
        }
    }
}
