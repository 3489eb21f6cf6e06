/*
 * Returns the object property's Properties directly, with no wrapping object, so the output's
 * shape is whatever that value serializes to.
 */
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.TypeDescriptions
{
    internal class ObjectPropertyDescriptionSerializer : PropertyDescriptionSerializerBase
    {
        protected override object SerializeInternal(IPropertyDescription type)
        {
            var prop = type as ObjectPropertyDescription;

            return prop.Properties;
        }
    }
}
