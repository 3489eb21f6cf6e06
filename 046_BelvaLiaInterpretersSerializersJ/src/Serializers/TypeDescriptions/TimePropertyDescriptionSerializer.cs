/*
 * Time property descriptions produce an empty object from SerializeInternal, so nothing
 * type-specific is written.
 */
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.TypeDescriptions
{
    internal class TimePropertyDescriptionSerializer : PropertyDescriptionSerializerBase
    {
        protected override object SerializeInternal(IPropertyDescription type)
        {
            return new { };
        }
    }
}
