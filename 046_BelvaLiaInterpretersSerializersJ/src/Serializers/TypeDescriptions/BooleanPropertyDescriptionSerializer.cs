/*
 * Boolean property descriptions produce an empty object from SerializeInternal, so nothing
 * type-specific is written for them.
 */
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.TypeDescriptions
{
    internal class BooleanPropertyDescriptionSerializer : PropertyDescriptionSerializerBase
    {
        protected override object SerializeInternal(IPropertyDescription type)
        {
            return new { };
        }
    }
}
